// Stand-in for CefSharp.Wpf (the Chromium browser control), which isn't served here. It shows the page
// with WPF's own WebBrowser and offers only the members that IxmeFen calls: Address, TitleChanged,
// FrameLoadEnd, Stop, ShowDevTools, and the global cookie manager's DeleteCookies.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp
{
    public class Cookie
    {
        public string Domain { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class TitleChangedEventArgs : EventArgs
    {
        public string Title { get; set; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public string Url { get; set; }
    }

    public class CookieManager
    {
        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InternetSetCookie(string url, string name, string data);

        /// <summary>
        /// Expires the cookie of that name for the url in the store that WPF's WebBrowser uses.
        /// </summary>
        public bool DeleteCookies(string url, string name)
        {
            try
            {
                return InternetSetCookie(url, name, "deleted; expires=Thu, 01-Jan-1970 00:00:00 GMT");
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class Cef
    {
        private static readonly CookieManager cookieManager = new CookieManager();

        public static CookieManager GetGlobalCookieManager()
        {
            return cookieManager;
        }
    }
}

namespace CefSharp.Wpf
{
    /// <summary>
    /// The browser control: setting Address navigates; each page that loads updates Address and
    /// raises FrameLoadEnd and TitleChanged.
    /// </summary>
    public class ChromiumWebBrowser : ContentControl, IDisposable
    {
        private readonly WebBrowser browser = new WebBrowser();
        private bool loading;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event DependencyPropertyChangedEventHandler TitleChanged;

        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            "Address", typeof(string), typeof(ChromiumWebBrowser), new PropertyMetadata(null, OnAddressChanged));

        public ChromiumWebBrowser()
        {
            Content = browser;
            browser.LoadCompleted += (s, e) =>
            {
                string old = Address;
                loading = true;
                Address = e.Uri?.ToString();
                loading = false;
                FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs { Url = Address });
                // WPF's WebBrowser doesn't tell the page's title: every loaded page counts as a new one.
                TitleChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(AddressProperty, old, Address));
            };
        }

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        private static void OnAddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = (ChromiumWebBrowser)d;
            if (!self.loading && !string.IsNullOrEmpty(e.NewValue as string))
                self.browser.Navigate(new Uri((string)e.NewValue));
        }

        public void Stop()
        {
            browser.Navigate("about:blank");
        }

        /// <summary>
        /// WPF's WebBrowser has no developer tools: nothing to show.
        /// </summary>
        public void ShowDevTools()
        {
        }

        public void Dispose()
        {
            browser.Dispose();
        }
    }
}
