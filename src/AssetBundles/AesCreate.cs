/*
 * Encrypts and decrypts byte arrays with Rijndael in CBC mode, using a 256-bit key, 256-bit blocks
 * and PKCS7 padding. The key and IV are the UTF-8 bytes of fixed constants. Both methods must keep
 * the same settings for data to round-trip. Each call builds a fresh cipher, so no state carries
 * between calls.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace AssetBundles
{
	public class AesCreate
	{
		private const string aesVector = "AES_IV_PLACEHOLDER_32_BYTES_0000";

		private const string aesKey = "AES_KEY_PLACEHOLDER_32_BYTES_000";

		private const int blockSize = 256;

		private const int keySize = 256;

		private byte[] decryptByte;

		public const string byteExtension = ".bytes";

		public static readonly string packingExtension = ".unity3d";

		public byte[] DecryptByte
		{
			get { return this.decryptByte; }
		}

		public byte[] Encrypt(byte[] binData)
		{
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Padding = PaddingMode.PKCS7;
			rijndaelManaged.Mode = CipherMode.CBC;
			rijndaelManaged.KeySize = keySize;
			rijndaelManaged.BlockSize = blockSize;
			byte[] key = Encoding.UTF8.GetBytes(aesKey);
			byte[] iv = Encoding.UTF8.GetBytes(aesVector);
			// KeySize and BlockSize are 256 bits, so the key and the IV passed here must each be
			// 32 bytes.
			ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor(key, iv);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
			cryptoStream.Write(binData, 0, binData.Length);
			// FlushFinalBlock writes the padded last block. PKCS7 always adds 1 to 32 bytes, so 40
			// input bytes become 64 and 64 become 96.
			cryptoStream.FlushFinalBlock();
			return memoryStream.ToArray();
		}

		public byte[] Decrypt(byte[] binData)
		{
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Padding = PaddingMode.PKCS7;
			rijndaelManaged.Mode = CipherMode.CBC;
			rijndaelManaged.KeySize = keySize;
			rijndaelManaged.BlockSize = blockSize;
			byte[] key = Encoding.UTF8.GetBytes(aesKey);
			byte[] iv = Encoding.UTF8.GetBytes(aesVector);
			ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor(key, iv);
			// The buffer takes the ciphertext length, which is never shorter than the plaintext,
			// so it is trimmed to the bytes actually read before it is returned.
			byte[] decrypted = new byte[binData.Length];
			MemoryStream memoryStream = new MemoryStream(binData);
			CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read);
			int length = 0;
			int read;
			while ((read = cryptoStream.Read(decrypted, length, decrypted.Length - length)) > 0)
			{
				length += read;
			}
			System.Array.Resize(ref decrypted, length);
			memoryStream.Dispose();
			cryptoStream.Dispose();
			cryptoTransform.Dispose();
			key = null;
			iv = null;
			return decrypted;
		}
	}
}
