/*
 * Download window that checks whether TYVideo under the user's Documents folder holds any
 * downloaded file, then shows either the file-list control or the empty-state control. Files count
 * only two levels down, inside type folders and then month folders. The open-folder button creates
 * the directory if it is missing and opens it in Explorer, and any error there is ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// frmFileDownLoad.xaml 的交互逻辑
    /// </summary>
    public partial class frmFileDownLoad : Window
    {
        public frmFileDownLoad()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Set in FileDownLoad_Loaded. HasCurrentFile and btnOpenDir_Click read it after that.
        /// </summary>
        string CurrentDirPath = "";
        private void FileDownLoad_Loaded(object sender, RoutedEventArgs e)
        {
            // SpecialFolder.Personal is the user's Documents folder, so the path becomes
            // <Documents>\TYVideo.
            this.CurrentDirPath = (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\TYVideo");
            if (HasCurrentFile())
            {
                uc_FileDownLoad.Visibility = Visibility.Visible;
                uc_FileDownLoadNotData.Visibility = Visibility.Collapsed;
            }
            else
            {
                uc_FileDownLoad.Visibility = Visibility.Collapsed;
                uc_FileDownLoadNotData.Visibility = Visibility.Visible;
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void btnOpenDir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = this.CurrentDirPath;
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("Explorer.exe");
                psi.Arguments = path;
                // The runas verb asks Windows to start Explorer elevated, which may show a UAC
                // prompt. Any exception, such as from a declined prompt, is swallowed by the empty
                // catch.
                psi.Verb = "runas";
                System.Diagnostics.Process.Start(psi);

            }
            catch (System.Exception)
            {
            }
        }
        private bool HasCurrentFile()
        {
            if (!System.IO.Directory.Exists(CurrentDirPath))
            {
                return false;
            }
            // For example, TYVideo\type\month\a.mp4 counts, but TYVideo\type\a.mp4 or a file
            // directly in TYVideo does not.
            string[] lstTypeDirs = System.IO.Directory.GetDirectories(CurrentDirPath);
            if (lstTypeDirs == null || lstTypeDirs.Length < 1)
            {
                return false;
            }
            foreach (string typeDir in lstTypeDirs)
            {
                string[] lstMonthDirs = System.IO.Directory.GetDirectories(typeDir);
                if (lstMonthDirs == null || lstMonthDirs.Length < 1)
                {
                    continue;
                }
                foreach (string monthDir in lstMonthDirs)
                {
                    string[] lstFiles = System.IO.Directory.GetFiles(monthDir);
                    if (lstFiles == null || lstFiles.Length < 1)
                    {
                        continue;
                    }
                    else
                    {
                        // Stops at the first month folder that has any file, so the scan ends
                        // early. Empty type or month folders are skipped.
                        return true;
                    }
                }
            }
            return false;
        }
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            // The drag runs only while the left button is pressed, since DragMove needs it down.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
    }
}
