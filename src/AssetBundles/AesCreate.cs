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
			rijndaelManaged.KeySize = 256;
			rijndaelManaged.BlockSize = 256;
			byte[] array = new byte[0];
			byte[] array2 = new byte[0];
			array = Encoding.UTF8.GetBytes(aesKey);
			array2 = Encoding.UTF8.GetBytes(aesVector);
			// KeySize and BlockSize are 256 bits, so the key and the IV passed here must each be
			// 32 bytes.
			ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor(array, array2);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
			cryptoStream.Write(binData, 0, binData.Length);
			// FlushFinalBlock writes the padded last block. PKCS7 always adds 1 to 32 bytes, so 40
			// input bytes become 64 and 64 become 96.
			cryptoStream.FlushFinalBlock();
			byte[] result = memoryStream.ToArray();
			return result;
		}

		public byte[] Decrypt(byte[] binData)
		{
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Padding = PaddingMode.PKCS7;
			rijndaelManaged.Mode = CipherMode.CBC;
			rijndaelManaged.KeySize = 256;
			rijndaelManaged.BlockSize = 256;
			byte[] array = new byte[0];
			byte[] array2 = new byte[0];
			array = Encoding.UTF8.GetBytes(aesKey);
			array2 = Encoding.UTF8.GetBytes(aesVector);
			ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor(array, array2);
			byte[] array3 = binData;
			// The buffer takes the ciphertext length, which is never shorter than the plaintext,
			// so it is trimmed to the bytes actually read before it is returned.
			byte[] array4 = new byte[array3.Length];
			MemoryStream memoryStream = new MemoryStream(array3);
			CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read);
			int num = 0;
			int num2;
			while ((num2 = cryptoStream.Read(array4, num, array4.Length - num)) > 0)
			{
				num += num2;
			}
			System.Array.Resize(ref array4, num);
			memoryStream.Dispose();
			cryptoStream.Dispose();
			cryptoTransform.Dispose();
			array = null;
			array2 = null;
			return array4;
		}
	}
}
