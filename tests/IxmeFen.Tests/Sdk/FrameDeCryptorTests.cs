using System.Security.Cryptography;
using System.Text;
using IxmeFen.Sdk;
using Xunit;

namespace IxmeFen.Tests.Sdk
{
    public class FrameDeCryptorTests
    {
        private const string Key = "0123456789abcdef", Iv = "fedcba9876543210";

        private static byte[] Encrypt(byte[] plain)
        {
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(Encoding.UTF8.GetBytes(Key), Encoding.UTF8.GetBytes(Iv)))
                return encryptor.TransformFinalBlock(plain, 0, plain.Length);
        }

        [Fact]
        public void PayloadEncryptedWithConfigKeyAndIvComesBack()
        {
            byte[] payload = { 0, 0, 0, 1, 0x65, 0x88, 0x84, 0x00, 0x33, 0x21, 0x7f };
            Assert.Equal(payload, new FrameDeCryptor(Key, Iv).Decrypt(Encrypt(payload)));
        }

        [Fact]
        public void UnusableKeyGivesNull()
        {
            // The defaults of a config.ini without keys: empty key and iv.
            Assert.Null(new FrameDeCryptor("", "").Decrypt(Encrypt(new byte[40])));
        }
    }
}
