using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using IxmeFen.Function;
using IxmeFen.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IxmeFen.Tests.Program
{
    public class TalleViaLogHelperTests
    {
        [Fact]
        public void AddTalleViaLogSendsTheReplyAsOneEncryptedRecord()
        {
            string url = S_PeltaroZyPubPCMsg._URL;
            using (var server = LocalServer.Json(path => "{\"code\":0}"))
            try
            {
                // A full address, as other tests point NetConfig.serverURL elsewhere at the same time.
                S_PeltaroZyPubPCMsg._URL = server.Prefix + url;

                TalleViaLogHelper.AddTalleViaLog(new S_Login { code = 20001, msg = "denied", requestTime = 3 }, "10008", S_Login._URL, "pc_login");

                string[] request = server.NextRequest().Split(new[] { ' ' }, 3);
                Assert.Equal("POST /" + url, request[0] + " " + request[1]);
                JToken record = Assert.Single(JArray.Parse(Decrypt(request[2])));
                Assert.Equal(new object[] { "10008", S_Login._URL, "pc_login", "", 20001, "denied", 3L },
                    new object[] { (string)record["fty"], (string)record["url"], (string)record["ctid"], (string)record["dc"], (int)record["rt"], (string)record["msg"], (long)record["tt"] });
                string more;
                Assert.False(server.Requests.TryTake(out more, 500), "a second request: " + more);
            }
            finally
            {
                S_PeltaroZyPubPCMsg._URL = url;
            }
        }

        // The record travels as hex of AES-CBC/PKCS7 with the helper's key and IV.
        private static string Decrypt(string hex)
        {
            byte[] data = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes("AES_KEY_16_CHARS");
                aes.IV = Encoding.UTF8.GetBytes("AES_IV__16_CHARS");
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
