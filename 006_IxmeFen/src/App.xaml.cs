using System.Windows;

namespace IxmeFen
{
    /// <summary>
    /// 程序入口：先做没人调用的初始化，再打开登录窗口（注销会重启程序，也回到这里）
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
        }
    }
}
