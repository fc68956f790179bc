using System.Windows;
using IxmeFen.Device;
using IxmeFen.Function;
using IxmeFen.RunData;
using IxmeFen.Views;

namespace IxmeFen
{
    /// <summary>
    /// 程序入口：先做没人调用的初始化，再打开登录窗口（注销会重启程序，也回到这里）
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 设备标识（user.ini 与存档的密钥）与埋点
            TalleViaLogHelper.Init();
            // RunDataMgr 的 S_Login 监听须先于登录窗口的：登录回调打开主窗口时 SaveMgr.InitData 要读 RunDataMgr.login
            RunDataMgr.Init();
            DeviceMgr.Init();
            // 构造时先检查版本更新
            new LoginWindow().Show();
        }
    }
}
