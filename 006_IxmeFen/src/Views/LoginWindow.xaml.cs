/*
 * Drives the desktop login through an embedded CefSharp browser. When the window loads, it asks
 * the server for a login link (S_LoginEncode) and points the browser at it; on each title change
 * it checks the browser's address for the configured return URL. When that URL appears, the
 * "paras" value taken from it is sent once as an S_Login request, and LoginPTCallBack handles the
 * reply through EventMgr. On success the token is stored, the login is saved to user.ini or
 * cleared, and the main window replaces this one; on failure the browser is shown again and a new
 * link is requested. m_HasSendLogin and the static isOutLogin carry state between these steps, and
 * both EventMgr listeners are removed when the window closes.
 */
using CefSharp;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;
using IxmeFen.Event;
using IxmeFen.Function;
using IxmeFen.Net;
using IxmeFen.SaveData;

namespace IxmeFen.Views
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        /// <summary>
        /// Makes sure one S_Login request is sent per return to the return URL, because the title
        /// can change several times while that page loads; it is set when the request goes out and
        /// cleared again only after a failed login.
        /// </summary>
        private bool m_HasSendLogin = false;

        /// <summary>
        /// Static, so its value is shared across LoginWindow instances; TryConnectLogin and
        /// MarkLoginInfo both reset it to false.
        /// </summary>
        public static bool isOutLogin = false;

        private System.Windows.Controls.WebBrowser wb;

        /// <summary>
        /// Static accumulator for visitor_SendCookie, where each cookie adds one
        /// "domain^name^value$" entry; nothing in this class ever clears it.
        /// </summary>
        public static string cookies;
        /// <summary>
        /// 构造器
        /// </summary>
        public LoginWindow()
        {
            // Runs before InitializeComponent, and the S_Login listener is registered before any
            // login request can be sent, so the reply always finds LoginPTCallBack.
            IxmeFen.Net.NetAutoUpdate.CheckUpdateStatus(this);
            EventMgr.AddListener(S_Login._ID, this.LoginPTCallBack);
            InitializeComponent();

            AdaptScreen();

            // Address changes are detected through TitleChanged, which makes
            // WebBrowser_TitleChanged the only place where the login request is started.
            webBrowser.TitleChanged += WebBrowser_TitleChanged;

            webBrowser.FrameLoadEnd += WebBrowser_FrameLoadEnd;

        }

        private void frameLoaded(object sender, RoutedEventArgs e)
        {

        }

        private void cefformTitleChanged(object sender, TitleChangedEventArgs e)
        {

        }

        private void WebBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
        }

        private void WebBrowser_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void WebBrowser_TitleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The address is read on every title change, but only an address starting with
            // NetConfig.tyLoginReturnURL counts, and only while no login has been sent.
            string url = webBrowser.Address;

            if (!m_HasSendLogin)
            {
                if (url.StartsWith(NetConfig.tyLoginReturnURL))
                {
                    //不让显示网页,且停止加载
                    webBrowser.Visibility = Visibility.Hidden;
                    webBrowser.Stop();

                    // Set before the request goes out, so title changes that arrive while the
                    // reply is pending cannot send a second login.
                    m_HasSendLogin = true;
                    // The value that NetDispose.GetParamValue finds under "paras" in the return
                    // URL is forwarded unchanged as the only field of the GET, and the S_Login
                    // reply comes back through EventMgr to LoginPTCallBack.
                    string paras = NetDispose.GetParamValue(url, "paras");
                    Dictionary<string, string> dicS = new Dictionary<string, string>();
                    dicS.Add("paras", paras);
                    LogHelper.WriteLog("Login paras received", LogType.Normal);
                    HttpMgr.SendGet(S_Login._ID, S_Login._URL, dicS, LogType.OperationRe);
                }
            }
        }

        private void WebBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
        }

        private void AdaptScreen()
        {
        }

        private void Body_KeyDown(object sender, System.Windows.Forms.HtmlElementEventArgs e)
        {
            // Ctrl pressed together with any of four key codes is cancelled by setting ReturnValue
            // to false; every other key passes through.
            if ((e.KeyPressedCode == 109 && e.CtrlKeyPressed) || (e.KeyPressedCode == 107 && e.CtrlKeyPressed) ||
                    (e.CtrlKeyPressed && e.KeyPressedCode == 187) ||
                    (e.CtrlKeyPressed && e.KeyPressedCode == 189))
            {
                e.ReturnValue = false;
            }
        }

        private void webBrowser_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F12)
            {
                // F12 opens the CefSharp developer tools for the embedded page.
                webBrowser.ShowDevTools();
            }
        }

        private void WebBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 登录返回回调
        /// </summary>
        /// <param name="pArg"></param>
        private void LoginPTCallBack(object pArg)
        {
            // Each loginMode from "-1" to "4" maps to its own log code, from 10001 to 10006, in
            // that order; any other mode writes no mode log, and the result log below is written
            // in either case.
            S_Login login = pArg as S_Login;

            //登录类型
            #region 登录类型
            if (login.loginMode == "-1")
            {
                TalleViaLogHelper.AddTalleViaLog(login, "10001", S_Login._URL, "pc_login", "", null);
            }
            else if (login.loginMode == "0")
            {
                TalleViaLogHelper.AddTalleViaLog(login, "10002", S_Login._URL, "pc_login", "", null);
            }
            else if (login.loginMode == "1")
            {
                TalleViaLogHelper.AddTalleViaLog(login, "10003", S_Login._URL, "pc_login", "", null);
            }
            else if (login.loginMode == "2")
            {
                TalleViaLogHelper.AddTalleViaLog(login, "10004", S_Login._URL, "pc_login", "", null);
            }
            else if (login.loginMode == "3")
            {
                TalleViaLogHelper.AddTalleViaLog(login, "10005", S_Login._URL, "pc_login", "", null);
            }
            else if (login.loginMode == "4")
            {
                TalleViaLogHelper.AddTalleViaLog(login, "10006", S_Login._URL, "pc_login", "", null);
            }
            #endregion

            // Code 0 is success. Any other code logs 10008, shows the browser again and asks for a
            // new login link, so the user can log in again.
            if (login.code == 0)
            {
                // The token is stored on HttpMgr and the phone on LoginUserModel before
                // MarkLoginInfo and OpenMainWindow run, so both are already set when the main
                // window is created.
                HttpMgr.accessToken = login.accessToken;
                LoginUserModel.phone = login.mobileName;
                TalleViaLogHelper.AddTalleViaLog(login, "10007", S_Login._URL, "pc_login", "", null);
                MarkLoginInfo(login);
                OpenMainWindow();
            }
            else
            {
                LogHelper.WriteLog("登录失败！" + JsonHelper.JsonSerializerByObj(pArg), LogType.Error);
                TalleViaLogHelper.AddTalleViaLog(login, "10008", S_Login._URL, "pc_login", "", null);
                // Clearing the flag lets the next arrival at the return URL send a fresh S_Login
                // request.
                m_HasSendLogin = false;
                // Dispatcher.Invoke runs the visibility change on the window's UI thread, as WPF
                // elements require.
                Dispatcher.Invoke(() => webBrowser.Visibility = Visibility.Visible);
                TryConnectLogin();
            }
        }

        private void MarkLoginInfo(S_Login s_Login)
        {
            try
            {
                // The login is kept when loginMode is "-1" or isSaveName is exactly the string
                // "true"; in every other case the saved login is removed.
                if (s_Login.loginMode == "-1" || s_Login.isSaveName == "true")
                {
                    IniHelper ini = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "user.ini");
                    // The timestamp is written onto the passed-in S_Login as well as into the
                    // copy, so the caller's object also changes.
                    s_Login.loginDateTime = DateTimeHelper.GetTimeStamp();
                    // Only the listed fields are copied into a fresh S_Login, so nothing else from
                    // the server reply is written to disk.
                    S_Login savedLogin = new S_Login()
                    {
                        openId = s_Login.openId,
                        mobileName = s_Login.mobileName,
                        accessToken = s_Login.accessToken,
                        isSaveName = s_Login.isSaveName,
                        loginMode = s_Login.loginMode,
                        loginDateTime = s_Login.loginDateTime,
                        saveNameType = s_Login.saveNameType
                    };
                    string savedLoginJson = JsonHelper.JsonSerializerByObj(savedLogin);
                    // The JSON is encrypted with XXTeaHelper using TalleViaCommon.appMacId as the
                    // key and stored under section "user", key "user" of user.ini next to the
                    // executable.
                    ini.IniWriteValue("user", "user", XXTeaHelper.Encrypt(savedLoginJson, TalleViaCommon.appMacId));
                }
                else
                {
                    this.ClearLoginInfo();
                }
                // After a save or a clear, the logout flag is reset and the SSON and OPENINFO
                // cookies are removed, so the login page does not reuse the previous session.
                isOutLogin = false;
                Cef.GetGlobalCookieManager().DeleteCookies(NetConfig.tyLoginURL, "SSON");
                Cef.GetGlobalCookieManager().DeleteCookies("https://login.example", "SSON");
                Cef.GetGlobalCookieManager().DeleteCookies("https://login.example", "OPENINFO");
            }
            catch (Exception ex)
            {
                // Any failure while saving is logged and falls back to ClearLoginInfo, so a failed
                // write leaves no saved login behind.
                LogHelper.WriteLog("打开登录程序发生异常：" + ex.ToString(), LogType.Exception);
                this.ClearLoginInfo();
            }
        }

        public void ClearLoginInfo()
        {
            try
            {
                IniHelper ini = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "user.ini");
                // The value is blanked before the file is deleted, so if the delete fails the file
                // still holds no login.
                ini.IniWriteValue("user", "user", "");
                File.Delete(AppDomain.CurrentDomain.BaseDirectory + "user.ini");
            }
            catch
            {
            }
            // The cookie deletions sit outside the try, so they run even when the ini step throws.
            Cef.GetGlobalCookieManager().DeleteCookies(NetConfig.tyLoginURL, "SSON");
            Cef.GetGlobalCookieManager().DeleteCookies("https://login.example", "SSON");
            Cef.GetGlobalCookieManager().DeleteCookies("https://login.example", "OPENINFO");
        }

        /// <summary>
        /// 打开主窗口
        /// </summary>
        public void OpenMainWindow()
        {
            // Everything runs on the application dispatcher; SaveMgr.InitData runs before
            // TY_MainWindow is constructed.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                SaveMgr.InitData();
                TY_MainWindow mainWindow = new TY_MainWindow();

                // Sent with an empty body once the access token has been set in LoginPTCallBack.
                HttpMgr.SendPost(S_SetPcAccount._ID, S_SetPcAccount._URL, "");

                // Showing the main window before closing this one means that, under WPF's default
                // OnLastWindowClose shutdown mode, closing the login window does not end the
                // application.
                mainWindow.Show();
                this.Close();
            }));
        }

        private async void WaitForConnectLogin()
        {
            // Sleeps for 3000 ms on a thread-pool thread and then calls TryConnectLogin on that
            // same thread; CallBackLoginEncodeUrl switches back to the UI thread itself.
            await Task.Run(() =>
            {
                System.Threading.Thread.Sleep(3000);
                TryConnectLogin();
            });
        }

        private void TryConnectLogin()
        {
            // Removing the handler before adding it keeps repeated calls, such as one after each
            // failed login, from registering CallBackLoginEncodeUrl twice.
            EventMgr.RemoveListener(S_LoginEncode._ID, this.CallBackLoginEncodeUrl);
            EventMgr.AddListener(S_LoginEncode._ID, this.CallBackLoginEncodeUrl);
            Dictionary<string, string> dicGo = new Dictionary<string, string>();
            // The return URL sent here is the same prefix that WebBrowser_TitleChanged waits for,
            // so the two must stay equal.
            dicGo.Add("returnUrl", DrareTra.Net.NetConfig.tyLoginReturnURL);
            HttpMgr.SendGet(S_LoginEncode._ID, S_LoginEncode._URL, dicGo, LogType.OperationJson);

            if (isOutLogin)
            {
                //因退出退出，需要清除cookie缓存
                isOutLogin = false;
                Cef.GetGlobalCookieManager().DeleteCookies(NetConfig.tyLoginURL, "SSON");
            }
        }

        private void visitor_SendCookie(Cookie obj)
        {
            // Leading dots are trimmed from the domain, so a cookie with domain ".example.com",
            // name "a" and value "1" appends "example.com^a^1$".
            string sendingCookie = obj.Domain.TrimStart('.') + "^" + obj.Name + "^" + obj.Value + "$";
            cookies = cookies + sendingCookie;
            // Only the domain and the name are logged; the value is not.
            LogHelper.WriteLog("Cookie:" + obj.Domain.TrimStart('.') + "^" + obj.Name, LogType.Error);
        }

        private void Window_Loaded(object sender, EventArgs e)
        {
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;

            if (source != null)
            {
                // Rendering for this window's HwndSource is switched to software before the first
                // login link is requested.
                source.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
            }

            this.TryConnectLogin();
        }

        private void CallBackLoginEncodeUrl(object pArg)
        {
            // A null argument, or one whose ToString is blank, is ignored, so no address change
            // happens.
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
                return;

            S_LoginEncode s_LoginRet = pArg as S_LoginEncode;

            if (s_LoginRet.code == 0)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The browser is sent to the server-supplied redirectUrl, and
                    // WebBrowser_TitleChanged then watches where it leads.
                    this.webBrowser.Address = s_LoginRet.redirectUrl;
                }));
            }
            else
            {
                LogHelper.WriteLog("获取登录链接失败！" + JsonHelper.JsonSerializerByObj(pArg), LogType.Error);
            }
        }

        private string GetParas()
        {
            // The local state computed from the clock is not used; the "state" entry below is
            // random instead.
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            string state = Convert.ToInt64(ts.TotalSeconds).ToString();

            Dictionary<string, string> paraDic = new Dictionary<string, string>();
            paraDic["timeStamp"] = ConnectSDKHelper.GetTimeStamp().ToString();
            paraDic["returnURL"] = NetConfig.tyLoginReturnURL;
            paraDic["regReturnUrl"] = NetConfig.tyLoginReturnURL;
            byte[] stateBytes = new byte[4];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(stateBytes);
            }
            // Masking with int.MaxValue clears the sign bit so the value is never negative; for
            // example, the bytes for -5 become 2147483643.
            paraDic["state"] = (BitConverter.ToInt32(stateBytes, 0) & int.MaxValue).ToString();

            string parasString = "";

            // Entries are joined as key=value pairs separated by "&", in the dictionary's
            // enumeration order, with no encoding of the values.
            foreach (KeyValuePair<string, string> keyValue in paraDic)
            {
                if (!string.IsNullOrEmpty(parasString))
                    parasString += "&";

                parasString += keyValue.Key + "=" + keyValue.Value;
            }

            // The joined string is encrypted with XXTeaHelper using NetConfig.appsecret as the
            // key.
            return XXTeaHelper.Encrypt(parasString, NetConfig.appsecret);
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Removing both listeners stops later S_Login or S_LoginEncode events from calling
            // into this closed window.
            EventMgr.RemoveListener(S_Login._ID, this.LoginPTCallBack);
            EventMgr.RemoveListener(S_LoginEncode._ID, this.CallBackLoginEncodeUrl);
        }
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Closing the login window shuts down the whole application, not just this window.
            System.Windows.Application.Current.Shutdown();
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is down, because WPF throws
            // InvalidOperationException otherwise.
            if(e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                this.DragMove();
        }

        private static void SetWebBrowserFeatures(int ieVersion)
        {
            // Values are written under HKEY_CURRENT_USER for this executable's file name only, so
            // other programs are not affected.
            var appName = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            var featureControlRegKey = @"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main\" + "FeatureControl\\";

            //Sets the emulation mode
            Registry.SetValue(featureControlRegKey + "FEATURE_BROWSER_EMULATION",
                appName, GetEmulationMode(ieVersion),
                RegistryValueKind.DWord);

            //OptimizeShow
            Registry.SetValue(featureControlRegKey + "FEATURE_ENABLE_CLIPCHILDREN_OPTIMIZATION",
                appName, 1,
                RegistryValueKind.DWord);
        }

        private static int GetBrowserVersion()
        {
            int browserVersion = 0;

            using (var ieKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer",
                RegistryKeyPermissionCheck.ReadSubTree,
                RegistryRights.QueryValues))
            {
                // svcVersion is read first and Version second; the major number is the part before
                // the first dot, so "11.0.9600" gives 11.
                var version = ieKey.GetValue("svcVersion");
                if (null == version)
                {
                    version = ieKey.GetValue("Version");
                    if (null == version)
                        throw new ApplicationException("Microsoft Internet Explorer is required!");
                }
                // If parsing fails, browserVersion stays 0, and the check below then throws.
                int.TryParse(version.ToString().Split('.')[0], out browserVersion);
            }

            if (browserVersion < 7)
            {
                throw new ApplicationException("不支持的浏览器版本!IE" + browserVersion.ToString());
            }

            return browserVersion;
        }

        private static uint GetEmulationMode(int browserVersion)
        {
            // Any version not listed in the switch keeps 11000; for example, 12 returns 11000.
            // Versions below 7 never get here through GetBrowserVersion, because it throws first.
            uint mode = 11000; // Internet Explorer 11. Webpages are displayed in IE11 Standards mode, regardless of the !DOCTYPE directive.
            switch (browserVersion)
            {
                case 7:
                    mode = 7000; // Webpages are displayed in IE7 Standards mode, regardless of the !DOCTYPE directive.
                    break;
                case 8:
                    mode = 8000; // Webpages are displayed in IE8 mode, regardless of the !DOCTYPE directive.
                    break;
                case 9:
                    mode = 9000; // Webpages are displayed in IE9 mode, regardless of the !DOCTYPE directive.
                    break;
                case 10:
                    mode = 10000; // Webpages are displayed in IE10 mode, regardless of the !DOCTYPE directive.
                    break;
                case 11:
                    mode = 11000; // Webpages are displayed in IE11 Standards mode, regardless of the !DOCTYPE directive.
                    break;
            }
            return mode;
        }
    }
}
