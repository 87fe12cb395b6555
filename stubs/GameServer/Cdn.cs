// The game server stand-in's CDN (GET): the request-encryption switch file (served switched off), the static pages, the events' description pages,
// and the asset bundles: <root>/assets/AssetBundles/<platform>/masterVersion.txt ("masterVersion,<ver>"),
// <ver>/versionPack.txt (lines "name,checksum") and <ver>/<name>, a zip of data/cdn/bundles/<name>/ encrypted
// with the bundle cipher, as the client's AssetBundles/AssetBundleManager.cs fetches them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    public class Cdn
    {
        // The switch file of QuavoVio/APIManager.cs (ENCRYPT_CHECK_FILE); the release codes switch encryption off.
        public const string SwitchFile = "GB99yM2b.json";
        private const string SwitchOff = "{\"gzR65dgZ\":\"YOUR_ENCRYPT_RELEASE_CODE\",\"Rxyjdmm4\":\"YOUR_ENCRYPT_PURCHASE_RELEASE_CODE\"}";

        private readonly string dataDir;
        private readonly State state;
        // Bundle name to its encrypted bytes.
        public readonly Dictionary<string, byte[]> Bundles = new Dictionary<string, byte[]>();

        public Cdn(string dataDir, State state)
        {
            this.dataDir = dataDir;
            this.state = state;
            foreach (string folder in Directory.GetDirectories(Path.Combine(dataDir, "cdn", "bundles")))
            {
                Bundles[Path.GetFileName(folder).ToLowerInvariant()] = BundleCipher.Encrypt(Zip(folder));
            }
        }

        private static byte[] Zip(string folder)
        {
            MemoryStream memory = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName(file));
                    // The file's own time, not the zip's making, so that the bundle's checksum stays the same.
                    entry.LastWriteTime = File.GetLastWriteTime(file);
                    using (Stream stream = entry.Open())
                    {
                        byte[] bytes = File.ReadAllBytes(file);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            return memory.ToArray();
        }

        // A stable checksum of a bundle (the client only compares it with the one it stored).
        private static uint Checksum(byte[] data)
        {
            byte[] hash = SHA1.Create().ComputeHash(data);
            return BitConverter.ToUInt32(hash, 0);
        }

        public string VersionPack()
        {
            return string.Join("\n", Bundles.OrderBy(b => b.Key).Select(b => b.Key + "," + Checksum(b.Value))) + "\n";
        }

        // path: the request path without its leading '/', e.g. "pro/assets/AssetBundles/Android/1/tips".
        public byte[] Get(string path, out string type)
        {
            type = "application/octet-stream";
            string[] parts = path.Split('/');
            if (parts.Length < 2)
            {
                return null;
            }
            // parts[0] is the storage root ("pro", or "stg3" for the backup side).
            if (parts.Length == 2 && parts[1] == SwitchFile)
            {
                type = "application/json";
                return Encoding.UTF8.GetBytes(SwitchOff);
            }
            // The static pages (static/<platform>/<page>) and the events' description pages (event/html/<page>).
            if (parts.Length == 4 && (parts[1] == "static" || parts[1] == "event" && parts[2] == "html"))
            {
                string page = Path.Combine(dataDir, "cdn", parts[1], Path.GetFileName(parts[3]));
                if (!File.Exists(page))
                {
                    return null;
                }
                type = "text/html; charset=utf-8";
                return File.ReadAllBytes(page);
            }
            if (parts.Length >= 5 && parts[1] == "assets" && parts[2] == "AssetBundles")
            {
                // parts[3] is the platform; every platform gets the same bundles.
                if (parts.Length == 5 && parts[4] == "masterVersion.txt")
                {
                    type = "text/plain";
                    return Encoding.UTF8.GetBytes("masterVersion," + state.AssetVersion);
                }
                if (parts.Length == 6 && parts[4] == state.AssetVersion.ToString())
                {
                    if (parts[5] == "versionPack.txt")
                    {
                        type = "text/plain";
                        return Encoding.UTF8.GetBytes(VersionPack());
                    }
                    byte[] bundle;
                    if (Bundles.TryGetValue(parts[5].ToLowerInvariant(), out bundle))
                    {
                        return bundle;
                    }
                }
            }
            return null;
        }
    }

    // The game's bundle cipher: plain Rijndael, 256-bit block and key, CBC, PKCS7, key and IV the UTF-8 bytes of
    // the strings in the client's AssetBundles/AesCreate.cs (placeholders there); that file is the source of truth.
    public static class BundleCipher
    {
        public const string Key = "AES_KEY_PLACEHOLDER_32_BYTES_000";
        public const string IV = "AES_IV_PLACEHOLDER_32_BYTES_0000";

        private static RijndaelManaged Cipher()
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.Mode = CipherMode.CBC;
            rijndael.KeySize = 256;
            rijndael.BlockSize = 256;
            return rijndael;
        }

        public static byte[] Encrypt(byte[] data)
        {
            using (RijndaelManaged rijndael = Cipher())
            using (ICryptoTransform encryptor = rijndael.CreateEncryptor(Encoding.UTF8.GetBytes(Key), Encoding.UTF8.GetBytes(IV)))
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
