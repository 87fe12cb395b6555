// Rules of the game server stand-in that the client's jobs rest on: the sign-up signature, the maintenance
// envelope, and the asset bundles decrypting (as the client's AesCreate.Decrypt does) to a zip with the tips.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using GameServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test gets its own Server, because the field is initialized per instance, the
    /// constructor starts it and Dispose stops it. State changed in one test never reaches another.
    /// </summary>
    public class GameServerTests : IDisposable
    {
        private readonly Server server = new Server();

        public GameServerTests()
        {
            server.Start(0);
        }

        public void Dispose()
        {
            server.Stop();
        }

        /// <summary>
        /// The form string is sent as a POST body, and the reply is parsed as a JSON object.
        /// WebClient throws on an error status, which fails the test.
        /// </summary>
        private JObject Post(string path, string form)
        {
            using (WebClient web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return JObject.Parse(web.UploadString(server.Url + "/" + path, form));
            }
        }

        // The client's PostCreate.createSignature: SHA-512 of "nonce=<n>&secret=<secret>" in lowercase hex.
        private static string ClientSignature(string nonce)
        {
            // Each hash byte becomes two lowercase hex digits, so the 64-byte SHA-512 hash gives
            // 128 characters.
            byte[] hash = SHA512.Create().ComputeHash(Encoding.Default.GetBytes("nonce=" + nonce + "&secret=YOUR_NONCE_SECRET"));
            return string.Concat(hash.Select(b => b.ToString("X2").ToLower()));
        }

        [Fact]
        public void SignUpChecksTheSignature()
        {
            string nonce = (string)Post("user/get_nonce.php", "platform_type=2")["nonce"];
            // The signature is made for a different nonce (nonce + "x"), so sign-up must be
            // refused with 1002.
            JObject bad = Post("user/create.php", "name=Player&nonce=" + nonce + "&signature=" + ClientSignature(nonce + "x"));
            Assert.Equal(1002, (int)bad["res"]);

            nonce = (string)Post("user/get_nonce.php", "platform_type=2")["nonce"];
            JObject good = Post("user/create.php", "name=Player&nonce=" + nonce + "&signature=" + ClientSignature(nonce) + "&platform_identifier=dev");
            Assert.Equal(0, (int)good["res"]);
            // A successful sign-up registers the returned uuid in the server's lookup by uuid.
            Assert.True(server.State.ByUuid.ContainsKey((string)good["uuid"]));
        }

        [Fact]
        public void MaintenanceAnswersTheMaintenanceEnvelope()
        {
            server.State.Maintenance = true;
            // Even an unknown uuid gets the maintenance answer, -4 with the state's message,
            // rather than a login error.
            JObject answer = Post("user/login.php", "uuid=any");
            Assert.Equal(-4, (int)answer["res"]);
            Assert.Equal(server.State.MaintenanceMessage, (string)answer["msg"]);
        }

        [Fact]
        public void BundleDecryptsToAZipHoldingTheTips()
        {
            using (WebClient web = new WebClient())
            {
                string root = server.Url + "/pro/assets/AssetBundles/Android/";
                // The second comma-separated field of masterVersion.txt names the version folder
                // that holds the pack list and the bundles.
                string version = web.DownloadString(root + "masterVersion.txt").Split(',')[1];
                string pack = web.DownloadString(root + version + "/versionPack.txt");
                Assert.Contains(pack.Split('\n'), line => line.StartsWith("tips,"));
                byte[] cipher = web.DownloadData(root + version + "/tips");

                // As AesCreate.Decrypt: a buffer the size of the ciphertext, read through a CryptoStream.
                RijndaelManaged rijndael = new RijndaelManaged { Padding = PaddingMode.PKCS7, Mode = CipherMode.CBC, KeySize = 256, BlockSize = 256 };
                // The block size is 256 bits, so this is Rijndael rather than AES, which fixes the
                // block at 128. The 32-byte key and the 32-byte IV both come from UTF-8 text.
                ICryptoTransform decryptor = rijndael.CreateDecryptor(Encoding.UTF8.GetBytes("AES_KEY_PLACEHOLDER_32_BYTES_000"), Encoding.UTF8.GetBytes("AES_IV_PLACEHOLDER_32_BYTES_0000"));
                // PKCS7 padding makes the plaintext shorter than the ciphertext. The bytes past
                // the decrypted data stay zero, and the zip must still open with them.
                byte[] plain = new byte[cipher.Length];
                new CryptoStream(new MemoryStream(cipher), decryptor, CryptoStreamMode.Read).Read(plain, 0, plain.Length);

                using (ZipArchive zip = new ZipArchive(new MemoryStream(plain), ZipArchiveMode.Read))
                using (StreamReader reader = new StreamReader(zip.GetEntry("tips.json").Open()))
                {
                    // The bundle counts only if tips.json parses and its "tips" array is not
                    // empty.
                    Assert.NotEmpty((JArray)JObject.Parse(reader.ReadToEnd())["tips"]);
                }
            }
        }
    }
}
