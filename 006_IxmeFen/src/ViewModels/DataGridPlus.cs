/*
 * Static helpers for reaching WPF elements inside a DataGrid. GetRow gets a row container; if the
 * row is virtualized, it updates layout, scrolls the item into view and retries. GetCell takes
 * that row, finds its DataGridCellsPresenter and asks it for the cell container, scrolling the
 * column into view when needed. FindCellControl then searches the cell's visual subtree for an
 * element with a given Name. The GetVisualChild overloads do depth-first searches by type, one of
 * them filtered by a predicate. Any step can return null when no container is produced.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace IxmeFen.ViewModels
{
    public class DataGridPlus
    {
        public static T FindCellControl<T>(DataGrid datagrid, string name,int rowIndex, int cellIndex) where T : Visual
        {
            // Only negative row indices are rejected here; larger indices go on to GetRow.
            if (rowIndex < 0)
                return null;
            Visual cell = GetCell(datagrid, rowIndex, cellIndex);
            // A null cell is passed on unchanged, and FindVisualChildByName returns null for a
            // null parent.
            return FindVisualChildByName<T>(cell, name);
        }



        /// <summary>  
        /// 取得单元格  
        /// </summary>  
        /// <param name="datagrid"></param>  
        /// <param name="rowIndex"></param>  
        /// <param name="columnIndex"></param>  
        /// <returns></returns>  
        public static DataGridCell GetCell(DataGrid datagrid, int rowIndex, int columnIndex)
        {
            DataGridRow row = GetRow(datagrid, rowIndex);
            if (row != null)
            {
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
                if (presenter != null)
                {
                    // The presenter returns null for a column it has not yet generated; scrolling
                    // the row and that column into view lets it create the cell, and the lookup is
                    // retried once, so the result can still be null.
                    DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);

                    if (cell == null)
                    {
                        // datagrid.Columns[columnIndex] throws for a column index outside the
                        // Columns collection.
                        datagrid.ScrollIntoView(row.Item, datagrid.Columns[columnIndex]);
                        cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
                    }
                    return cell;
                }
            }
            return null;
        }

        /// <summary>  
        /// 获得指定序号对应的行  
        /// </summary>  
        /// <param name="datagrid"></param>  
        /// <param name="rowIndex"></param>  
        /// <returns></returns>  
        public static DataGridRow GetRow(DataGrid datagrid, int rowIndex)
        {
            DataGridRow row = (DataGridRow)datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            if (row == null)
            {
                // UpdateLayout runs first so that pending containers are generated, then the item
                // is scrolled into view before a single retry; callers must still allow for a null
                // row.
                datagrid.UpdateLayout();
                datagrid.ScrollIntoView(datagrid.Items[rowIndex]);
                row = (DataGridRow)datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            }
            return row;
        }

        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // T is constrained to Visual, so default(T) is null. The parent itself is never
            // tested, only its descendants.
            T childs = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
                childs = v as T;
                if (childs == null)
                {
                    // The search is depth-first: child i's whole subtree is searched before child
                    // i+1, so the first match in that order wins.
                    childs = GetVisualChild<T>(v);
                }
                if (childs != null)
                {
                    break;
                }
            }
            return childs;
        }

        /// <summary>        
        /// 在可视化树里查找子元素        
        /// </summary>        
        /// <typeparam name="T">子元素类型</typeparam>        
        /// <param name="parent">可视化树里的父元素</param>        
        /// <param name="name">子元素的Name</param>        
        /// <returns>子元素，如果没有返回null</returns>        
        public static T FindVisualChildByName<T>(Visual parent, string name) where T : Visual
        {
            if (parent != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i) as Visual;

                    string controlName = child.GetValue(FrameworkElement.NameProperty) as string;
                    // The first element whose Name matches ends the search; if it is not a T, the
                    // method returns null without searching further.
                    if (controlName == name)
                    {
                        return child as T;
                    }

                    // A child without the name is searched recursively before its later siblings.
                    T result = FindVisualChildByName<T>(child, name);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }

        public static T GetVisualChild<T>(DependencyObject parent, Func<T, bool> predicate) where T : Visual
        {
            var children = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < children; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var item = child as T;
                // Only children that are not T are searched recursively; a T that fails the
                // predicate is skipped together with its subtree.
                if (item == null)
                {
                    item = GetVisualChild<T>(child, predicate);
                    if (item != null)
                    {
                        return item;
                    }
                }
                else if (predicate(item))
                {
                    return item;
                }
            }
            return null;
        }
    }
}
