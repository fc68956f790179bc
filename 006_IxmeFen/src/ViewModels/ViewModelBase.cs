using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 视图模型基类
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// 主窗口的公共数据
        /// </summary>
        public CommonBase MyBase { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
