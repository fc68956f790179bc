using System;
using System.Security.Cryptography;
using System.Threading;
using IxmeFen.ViewModels;
using Xunit;

namespace IxmeFen.Tests.Update
{
    public class UpdateDeviceInfoTests
    {
        [Fact]
        public void ADownloadStoppedMidwayStartsNothing()
        {
            // The package is served half, then held until the download has been stopped.
            byte[] package = new byte[200000];
            new Random(7).NextBytes(package);
            var release = new ManualResetEventSlim();
            string md5;
            using (var hash = MD5.Create())
                md5 = BitConverter.ToString(hash.ComputeHash(package)).Replace("-", "");
            using (var server = new LocalServer((ctx, body) =>
            {
                ctx.Response.ContentLength64 = package.Length;
                ctx.Response.OutputStream.Write(package, 0, package.Length / 2);
                ctx.Response.OutputStream.Flush();
                release.Wait(10000);
                ctx.Response.OutputStream.Write(package, package.Length / 2, package.Length / 2);
            }))
            try
            {
                var vm = new vm_UpdateDeviceInfo { UpdateUrl = server.Prefix + "IxmeFenSetup_test.exe", UrlMd5 = md5 };
                vm.UpdateCommand.Execute(null);
                Assert.True(SpinWait.SpinUntil(() => vm.DownLoadTips == "正在下载 50%", 10000), vm.DownLoadTips);

                vm.CancelDownLoad();
                release.Set();

                // Had it gone on, the checked package would have started and this process ended.
                Assert.True(SpinWait.SpinUntil(() => vm.DownLoadTips == "下载失败，请稍后重试！", 10000), vm.DownLoadTips);
            }
            finally
            {
                release.Set();
            }
        }
    }
}
