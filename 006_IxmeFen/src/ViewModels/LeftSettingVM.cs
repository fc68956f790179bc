/*
 * Drives the left-hand menu of the settings area, where each of five TaskModel entries carries a
 * caption, three icons and a select command that sets the shared MyBase.ChooseSettingPage to a
 * page name. LoadCommand takes MyBase from the main window, re-checks the entry for a page already
 * chosen or falls back to the device list, and subscribes to the S_UploadFile event;
 * UnloadedCommand unsubscribes. Choosing log upload zips a few .txt logs on a background task and
 * posts the zip through HttpMgr. CallBackUploadFile then reports the server's answer and deletes
 * the zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using IxmeFen.Device;
using IxmeFen.Function;
using IxmeFen.Net;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// Holds the menu entries and load and unload commands bound by the settings side menu.
    /// </summary>
    public class LeftSettingVM : ViewModelBase
    {
        /// <summary>
        /// Becomes true on the first LoadExcute run; later runs still add the upload listener but
        /// skip the page restore below it.
        /// </summary>
        bool isLoad = false;

        /// <summary>
        /// Icon images are pack URIs relative to the IxmeFen assembly; the constructor attaches
        /// each entry's SelectCommand after these initializers have run.
        /// </summary>
        private TaskModel _tasksBtn1 = new TaskModel
        {
            Name = "设备列表",
            IconSource_Normal = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_devicelist_normal.png", UriKind.Relative)),
            IconSource_Hover = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_devicelist_hover.png", UriKind.Relative)),
            IconSource_Selected = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_devicelist_click.png", UriKind.Relative))
        };
        public TaskModel TasksBtn1
        {
            get
            {
                return _tasksBtn1;
            }
            set
            {
                _tasksBtn1 = value; OnPropertyChanged(() => TasksBtn1);
            }
        }

        private TaskModel _tasksBtn2 = new TaskModel
        {
            Name = "设备升级",
            IconSource_Normal = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_deviceupdate_normal.png", UriKind.Relative)),
            IconSource_Hover = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_deviceupdate_hover.png", UriKind.Relative)),
            IconSource_Selected = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_deviceupdate_click.png", UriKind.Relative))
        };
        public TaskModel TasksBtn2
        {
            get
            {
                return _tasksBtn2;
            }
            set
            {
                _tasksBtn2 = value; OnPropertyChanged(() => TasksBtn2);
            }
        }

        private TaskModel _tasksBtn3 = new TaskModel
        {
            Name = "检查更新",
            IconSource_Normal = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_updatecheck_normal.png", UriKind.Relative)),
            IconSource_Hover = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_updatecheck_hover.png", UriKind.Relative)),
            IconSource_Selected = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_updatecheck_click.png", UriKind.Relative))
        };
        public TaskModel TasksBtn3
        {
            get
            {
                return _tasksBtn3;
            }
            set
            {
                _tasksBtn3 = value; OnPropertyChanged(() => TasksBtn3);
            }
        }

        private TaskModel _tasksBtn4 = new TaskModel
        {
            Name = "常见问题",
            IconSource_Normal = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_feedback_normal.png", UriKind.Relative)),
            IconSource_Hover = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_feedback_hover.png", UriKind.Relative)),
            IconSource_Selected = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_feedback_click.png", UriKind.Relative))
        };
        public TaskModel TasksBtn4
        {
            get
            {
                return _tasksBtn4;
            }
            set
            {
                _tasksBtn4 = value; OnPropertyChanged(() => TasksBtn4);
            }
        }

        /// <summary>
        /// Reuses the three icon images of the common-questions entry, so only the caption tells
        /// the two apart.
        /// </summary>
        private TaskModel _logUpLoad = new TaskModel
        {
            IconSource_Normal = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_feedback_normal.png", UriKind.Relative)),
            IconSource_Hover = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_feedback_hover.png", UriKind.Relative)),
            IconSource_Selected = new BitmapImage(new Uri("/IxmeFen;component/Images/Sidemenu_feedback_click.png", UriKind.Relative)),
            Name = "日志上报"
        };
        public TaskModel LogUpLoad
        {
            get { return _logUpLoad; }
            set
            {
                _logUpLoad = value;
                OnPropertyChanged(() => LogUpLoad);
            }
        }

        /// <summary>
        /// LoadExcute and UnLoadExcute pair the add and remove of the S_UploadFile listener.
        /// </summary>
        public CommandBase LoadCommand { get; set; }
        public CommandBase UnloadedCommand { get; set; }

        /// <summary>
        /// 初始化状态
        /// </summary>
        public LeftSettingVM()
        {
            //加载方法
            LoadCommand = new CommandBase(LoadExcute);
            //卸载方法
            UnloadedCommand = new CommandBase(UnLoadExcute);

            //设备列表按钮
            TasksBtn1.SelectCommand = new CommandBase(TasksBtn1Selected);

            //设备升级按钮
            TasksBtn2.SelectCommand = new CommandBase(TasksBtn2Selected);

            //检查升级按钮
            TasksBtn3.SelectCommand = new CommandBase(TasksBtn3Selected);

            //常见问题按钮
            TasksBtn4.SelectCommand = new CommandBase(TasksBtn4Selected);

            //日志上传
            LogUpLoad.SelectCommand = new CommandBase(LogUploadSelected);
        }

        /// <summary>
        /// 日志上报
        /// </summary>
        /// <param name="obj"></param>
        private void LogUploadSelected(object obj)
        {
            // Zipping and posting run on a pool thread so the UI stays responsive; the dialogs
            // inside UploadLogExcute go back through the dispatcher.
            Task.Run(() =>
            {
                MessageBox_Ext.Show("开始上报.....", 3);
                UploadLogExcute(obj);
            });
       
        }

        /// <summary>
        /// 常见问题
        /// </summary>
        /// <param name="obj"></param>
        private void TasksBtn4Selected(object obj)
        {
            // Writes a TalleViaLogHelper entry with code 50001 before switching to the questions
            // page.
            TalleViaLogHelper.AddTalleViaLog(null, "50001", null, "");
            MyBase.ChooseSettingPage = "ProblemFeedbackCtl";
        }

        /// <summary>
        /// 检查升级
        /// </summary>
        /// <param name="obj"></param>
        private void TasksBtn3Selected(object obj)
        {
            MyBase.ChooseSettingPage = "CheckUpdateVersionCtl";
        }

        /// <summary>
        /// 设备升级
        /// </summary>
        /// <param name="obj"></param>
        private void TasksBtn2Selected(object obj)
        {
            //无数据的时候显示
            MyBase.ChooseSettingPage = "SettingsMenuNotDataCtl";
        }

        /// <summary>
        /// 设备列表菜单
        /// </summary>
        /// <param name="obj"></param>
        private void TasksBtn1Selected(object obj)
        {
            // Picks the page by whether any device is known: a null or empty dictionary gives the
            // no-data page, one or more devices give the full settings menu.
            Dictionary<string, DeviceItem> deviceItems = DeviceMgr.GetAllDevice();
            if (deviceItems != null && deviceItems.Count > 0)
            {
                //有数据的时候显示
                MyBase.ChooseSettingPage = "SettingsMenuCtl";
            }
            else
            {
                //无数据的时候显示
                MyBase.ChooseSettingPage = "SettingsMenuNotDataCtl";
            }
        }

        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="obj"></param>
        void LoadExcute(object obj)
        {
            // Added on every load, before the isLoad check, so the callback is registered whenever
            // the view is shown.
            EventMgr.AddListener(S_UploadFile._ID, CallBackUploadFile);

            if (isLoad == false)
            {
                isLoad = true;
            }
            else
            {
                return;
            }

            // The cast throws if the main window is not a TY_MainWindow.
            MyBase = ((TY_MainWindow)App.Current.MainWindow).CommonBase;

            // If a page was already chosen elsewhere, it is sent again and its entry checked
            // instead of defaulting to the device list. Assigning null first makes the final
            // assignment a real change even when the property already held this name.
            if (MyBase.ChooseSettingPage == "CheckUpdateVersionCtl")
            {
                MyBase.ChooseSettingPage = null;
                MyBase.ChooseSettingPage = "CheckUpdateVersionCtl";
                TasksBtn3.IsChecked = true;
                return;
            }
            if (MyBase.ChooseSettingPage == "ProblemFeedbackCtl")
            {
                MyBase.ChooseSettingPage = null;
                MyBase.ChooseSettingPage = "ProblemFeedbackCtl";
                TasksBtn4.IsChecked = true;
                return;
            }
            if (MyBase.ChooseSettingPage == "LogUpLoadCtl")
            {
                MyBase.ChooseSettingPage = null;
                MyBase.ChooseSettingPage = "LogUpLoadCtl";
                LogUpLoad.IsChecked = true;
                return;
            }

            //设备列表
            TasksBtn1.IsChecked = true;
            // Same device-count choice as TasksBtn1Selected, made after checking the device list
            // entry.
            Dictionary<string, DeviceItem> deviceItems = DeviceMgr.GetAllDevice();
            if (deviceItems!=null && deviceItems.Count>0)
            {
                //有数据的时候显示
                MyBase.ChooseSettingPage = "SettingsMenuCtl";
            }
            else
            {
                //无数据的时候显示
                MyBase.ChooseSettingPage = "SettingsMenuNotDataCtl";
            }
        }

        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="obj"></param>
        void UnLoadExcute(object obj)
        {
            // Matches the AddListener in LoadExcute so the callback stops once the view is
            // unloaded.
            EventMgr.RemoveListener(S_UploadFile._ID, CallBackUploadFile);
        }

        /// <summary>
        /// 上传日志
        /// </summary>
        /// <param name="obj"></param>
        private void UploadLogExcute(object obj)
        {
            try
            {
                // Both paths are plain concatenation onto the base directory, so they rely on it
                // ending in a path separator.
                string logFilePath = AppDomain.CurrentDomain.BaseDirectory + "logs";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "logs\\Zip";

                // The zip folder lies inside logs, but CreateZipFile reads only the top level of
                // logs, so it never packs its own output.
                if (!Directory.Exists(zipFilePath))
                {
                    Directory.CreateDirectory(zipFilePath);
                }

                // With appVersion 1.0 and an 11-character phone, the name is PC_1.0_, then the
                // phone's last four characters, an underscore, and a yyyy-MM-dd HH-mm-ss timestamp
                // using dashes because colons are invalid in Windows file names. A phone shorter
                // than 7 characters makes Substring throw, which lands in the catch below.
                string zipFileName = "PC_" + NetConfig.appVersion + "_" + LoginUserModel.phone.Substring(7)+"_" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".zip";

                string filePath = zipFilePath + "\\" + zipFileName;
                CreateZipFile(logFilePath, filePath);

                // CreateZipFile swallows its own errors and deletes a partial zip, or creates
                // nothing when logs is missing, so the file's existence is the only success signal
                // here.
                if (!File.Exists(filePath))
                {
                    App.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBox_Ext.Show("客户端日志文件采集失败！日志文件不存在！");
                    });
                    return;
                }

                //开始上报日志
                HttpMgr.SendPostByLog(S_UploadFile._ID, S_UploadFile._URL, filePath, new object[] { filePath });

                // This message only confirms the request was handed to HttpMgr; the server's
                // answer is reported by CallBackUploadFile when the S_UploadFile event fires.
                App.Current.Dispatcher.Invoke(() =>
                {
                    MessageBox_Ext.Show("客户端日志文件采集申请已提交！");
                });
            }
            catch (Exception ex)
            {
                // Any exception, including one from building the file name, is only logged; the
                // user sees no failure dialog from this path.
                LogHelper.WriteLog("日志采集发生异常：" + ex.ToString(), LogType.ERROR);
                return;
            }
        }

        /// <summary>
        /// Zips the plain .txt files directly under filesPath into zipFilePath. The zip sits in the
        /// logs\Zip subfolder, and GetFiles reads only the top level, so earlier zips never get
        /// packed again. It returns without creating anything if the folder is missing, and errors
        /// are logged and the unfinished zip deleted.
        /// </summary>
        private void CreateZipFile(string filesPath, string zipFilePath)
        {
            if (!Directory.Exists(filesPath))
            {
                Console.WriteLine("Cannot find directory '{0}'", filesPath);
                return;
            }

            try
            {
                // GetFiles returns top-level files only, in an order the code does not sort; the
                // loop walks this array from last to first.
                string[] filenames = Directory.GetFiles(filesPath);
                using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zipFilePath)))
                {

                    // 9 is SharpZipLib's strongest compression level.
                    s.SetLevel(9);


                    // One 4 KB copy buffer is reused for every entry.
                    byte[] buffer = new byte[4096];
                    // Counts of packed non-player and _player files; each is held to two.
                    int logSum = 0;
                    int playerSum = 0;
                    //一共上传4个文件，试过多了上传不了
                    for (int i = filenames.Length - 1; i >= 0; i--)
                    {
                        string file = filenames[i];
                        string filename = Path.GetFileName(file);

                        //只上传txt文件
                        if (Path.GetExtension(file) != ".txt")
                            continue;

                        //只上传TY_Station_PC20180806_player_03.txt ，TY_Station_PC20180922_player_05.txt格式的文件
                        if (playerSum >= 2 && filename.Contains("_player"))
                        {
                            // A third _player file is skipped but the scan continues, so later
                            // plain logs can still be added.
                            continue;
                        }

                        //只上传TY_Station_PC20180806_03.txt ，TY_Station_PC20180922_05.txt格式的文件
                        if (logSum >= 2)
                        {
                            // After two non-player files, the next .txt reaching this check ends
                            // the scan, even a _player file while fewer than two were packed. For
                            // a.txt, b_player.txt, c.txt, d.txt in array order, d.txt and c.txt
                            // are added (logSum 2), then the loop breaks at b_player.txt.
                            break;
                        }

                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(filename);
                        // Entries are stamped with the zipping time, not the files' own
                        // modification times.
                        entry.DateTime = DateTime.Now;
                        s.PutNextEntry(entry);

                        using (FileStream fs = File.OpenRead(file))
                        {
                            int sourceBytes;
                            do
                            {
                                // Read returns 0 at end of file; that last zero-length Write adds
                                // nothing and ends the loop.
                                sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }

                        // Counting happens after the file is written, so the caps above take
                        // effect from the next file.
                        if (filename.Contains("_player"))
                        {
                            playerSum++;
                            continue;
                        }

                        logSum++;

                    }

                    // Finish writes the zip's closing directory; the using block would also
                    // dispose the stream.
                    s.Finish();
                    s.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception during processing {0}", ex);
                LogHelper.WriteLog("压缩日志文件发生异常：" + ex.ToString(), LogType.ERROR);
                // Removing the partial zip makes the caller's File.Exists check report failure.
                File.Delete(zipFilePath);
            }

        }

        /// <summary>
        /// 回调 上传服务器日志文件
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackUploadFile(object pArg)
        {
            // A null argument returns at once and leaves the zip on disk.
            if (pArg == null)
            {
                return;
            }

            // Expects an array whose first element is the S_UploadFile response and whose second
            // is the zip path.
            object[] res = pArg as object[];
            S_UploadFile upload = res[0] as S_UploadFile;

            string filePath = res[1] as string;
            // Code 0 counts as success; any other value is a failure whose upload.msg is logged.
            if (upload.code == 0)
            {
                App.Current.Dispatcher.Invoke(() =>
                {                 
                    // Closes the first open window whose type name is frmTipPro, matched by name
                    // string, before showing the result.
                    foreach (Window wd in App.Current.Windows)
                    {
                        if (wd.GetType().Name == "frmTipPro")
                        {
                            wd.Close();
                            break;
                        }
                    }                    
                    MessageBox_Ext.Show("客户端日志文件采集成功！");
                });
            }
            else
            {
                App.Current.Dispatcher.Invoke(() =>
                {
                    foreach (Window wd in App.Current.Windows)
                    {
                        if (wd.GetType().Name == "frmTipPro")
                        {
                            wd.Close();
                            break;
                        }
                    }
                    MessageBox_Ext.Show("客户端日志文件采集失败！");
                });
                LogHelper.WriteLog("客户端日志文件采集失败：" + upload.msg, LogType.ERROR);
            }

            // The zip is deleted on success and failure alike; a delete error is logged, not
            // rethrown.
            try
            {
                //删除本地log压缩文件
                File.Delete(filePath);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("客户端日志文件删除失败：" + ex.Message, LogType.ERROR);
            }
        }
    }

    /// <summary>
    /// One menu entry's bindable state: check mark, caption, icons for the normal, hover and
    /// selected looks, and the command run when it is chosen. Every setter raises a change
    /// notification, even when the new value equals the old one.
    /// </summary>
    public class TaskModel : ViewModelBase
    {
        private bool _isChecked;
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value; OnPropertyChanged(() => IsChecked);
            }
        }

        private string _name = string.Empty;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value; OnPropertyChanged(() => Name);
            }
        }

        private System.Windows.Media.ImageSource _iconSource_Normal;
        public System.Windows.Media.ImageSource IconSource_Normal
        {
            get
            {
                return _iconSource_Normal;
            }
            set
            {
                _iconSource_Normal = value; OnPropertyChanged(() => IconSource_Normal);
            }
        }

        private System.Windows.Media.ImageSource _iconSource_Hover;
        public System.Windows.Media.ImageSource IconSource_Hover
        {
            get
            {
                return _iconSource_Hover;
            }
            set
            {
                _iconSource_Hover = value; OnPropertyChanged(() => IconSource_Hover);
            }
        }

        private System.Windows.Media.ImageSource _iconSource_Selected;
        public System.Windows.Media.ImageSource IconSource_Selected
        {
            get
            {
                return _iconSource_Selected;
            }
            set
            {
                _iconSource_Selected = value; OnPropertyChanged(() => IconSource_Selected);
            }
        }

        public CommandBase SelectCommand { get; set; }
    }
}
