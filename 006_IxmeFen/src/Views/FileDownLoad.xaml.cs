/*
 * Code-behind for the FileDownLoad user control; the constructor only loads the XAML-defined UI
 * and adds nothing else.
 */
using System.Windows.Controls;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// FileDownLoad.xaml 的交互逻辑
    /// </summary>
    public partial class FileDownLoad : UserControl
    {
        public FileDownLoad()
        {
            InitializeComponent();
        }
    }
}
