using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using DrareTra.DownLoad;
using Xunit;

namespace IxmeFen.Tests.DrareTra
{
    public class DownLoadMgrTests
    {
        [Fact]
        public void DownloadReachesCompletedWithTokenAndFreesItsSlot()
        {
            using (var server = new LocalServer((req, body) => Encoding.UTF8.GetBytes("recording " + req.Url.AbsolutePath)))
            {
                var done = new SemaphoreSlim(0);
                var senders = new System.Collections.Concurrent.ConcurrentBag<object>();
                DownLoadCompleted completed = (sender, e) => { Assert.Null(e.Error); senders.Add(sender); done.Release(); };
                string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(dir);

                // Six downloads one after the other: the sixth gets a slot only if the first five
                // gave theirs back.
                for (int i = 0; i < 6; i++)
                {
                    object token = "row" + i;
                    int handle = DownLoadMgr.CreateAndStartDownLoad(server.Prefix + "v" + i + ".mp4", Path.Combine(dir, i + ".mp4"), token, null, completed);
                    Assert.True(handle > 0);
                    Assert.True(done.Wait(10000));
                    Assert.Contains(token, senders);
                    Assert.Equal("recording /v" + i + ".mp4", File.ReadAllText(Path.Combine(dir, i + ".mp4")));
                }
            }
        }
    }
}
