/*
 * Confirmation dialog whose text comes from the constructor argument. OK sets DialogResult to
 * true, while Cancel and the close button set it to false and close the window, and the title
 * label lets the user drag the window.
 */
using System.Windows;

namespace IxmeFen.Views
{
    /// <summary>
    /// frmOKorCanel.xaml 的交互逻辑
    /// </summary>
    public partial class frmOKorCanel : Window
    {
        public frmOKorCanel()
        {
            InitializeComponent();
        }
        public frmOKorCanel(string msg)
        {
            InitializeComponent();
            this.txtTips.Text = msg;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Label_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it, so no Close call
            // is needed here.
            this.DialogResult = true;
        }

        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
