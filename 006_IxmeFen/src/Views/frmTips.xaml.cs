using System.Windows;

namespace IxmeFen.Views
{
    /// <summary>
    /// 提示框（MessageBox_Ext.Show）
    /// </summary>
    public partial class frmTips : Window
    {
        public frmTips(string msg)
        {
            InitializeComponent();
            this.txtTips.Text = msg;
        }

        private void Label_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
