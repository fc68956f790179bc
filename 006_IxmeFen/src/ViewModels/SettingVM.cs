/*
 * Copies the main window's CommonBase into MyBase the first time LoadCommand runs; later runs
 * return early, since nothing in this class resets isLoad. The main window must be a TY_MainWindow
 * or the cast throws.
 */
namespace IxmeFen.ViewModels
{
    using System.Windows;
    using DrareTra;

    public class SettingVM : ViewModelBase
    {
        /// <summary>
        /// 是否加载过一次
        /// </summary>
        private bool isLoad;

        public CommandBase LoadCommand { get; set; }


        public SettingVM()
        {
            this.LoadCommand = new CommandBase(this.LoadExcute, null);
        }

        private void LoadExcute(object obj)
        {
            if (!isLoad)
            {
                isLoad = true;
            }
            else
            {
                return;
            }
            this.MyBase = ((TY_MainWindow)Application.Current.MainWindow).CommonBase;
        }
    }
}
