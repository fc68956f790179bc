using System.Windows;
using System.Windows.Input;

namespace IxmeFen.Views
{
    /// <summary>
    /// frmCloudVideoDownLoad.xaml 的交互逻辑
    /// </summary>
    public partial class frmCloudVideoDownLoad : Window
    {
        public frmCloudVideoDownLoad()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The button check matters because DragMove throws unless the left mouse button is
        /// pressed.
        /// </summary>
        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
