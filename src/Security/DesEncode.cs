using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VELTATIA.TRS.Common.Security.Cryptography
{
	/// <summary>
	/// Encrypts and decrypts a value with DES, keyed by a key string; the text is Base64.
	/// </summary>
	public class DesEncode
	{
		#region Class Members.

		private readonly string _value;

		private readonly bool _isEncrypted;

		private readonly string _key;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="DesEncode"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="isEncrypted">if set to <c>true</c> the value is encrypted text.</param>
		/// <param name="key">The key string.</param>
		public DesEncode(string value, bool isEncrypted, string key)
		{
			_value = value;
			_isEncrypted = isEncrypted;
			_key = key;
		}

		#region Properties.

		/// <summary>
		/// Gets the encrypted value.
		/// </summary>
		public string EncryptValue
		{
			get { return _isEncrypted ? _value : Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(_value), true)); }
		}

		/// <summary>
		/// Gets the decrypted value.
		/// </summary>
		public string DecryptValue
		{
			get { return _isEncrypted ? Encoding.UTF8.GetString(Transform(Convert.FromBase64String(_value), false)) : _value; }
		}

		#endregion

		/// <summary>
		/// Runs DES over the bytes; the key and the IV are derived from the key string.
		/// </summary>
		/// <param name="input">The bytes.</param>
		/// <param name="isEncrypt">if set to <c>true</c> encrypts; otherwise decrypts.</param>
		/// <returns>The result.</returns>
		private byte[] Transform(byte[] input, bool isEncrypt)
		{
			byte[] hash;
			using (MD5 md5 = MD5.Create())
			{
				hash = md5.ComputeHash(Encoding.UTF8.GetBytes(_key));
			}

			using (DES des = DES.Create())
			using (ICryptoTransform transform = isEncrypt
				? des.CreateEncryptor(Sub(hash, 0), Sub(hash, 8))
				: des.CreateDecryptor(Sub(hash, 0), Sub(hash, 8)))
			using (MemoryStream stream = new MemoryStream())
			{
				using (CryptoStream crypto = new CryptoStream(stream, transform, CryptoStreamMode.Write))
				{
					crypto.Write(input, 0, input.Length);
				}

				return stream.ToArray();
			}
		}

		/// <summary>
		/// Gets eight bytes of an array.
		/// </summary>
		private static byte[] Sub(byte[] bytes, int offset)
		{
			byte[] result = new byte[8];
			Array.Copy(bytes, offset, result, 0, 8);
			return result;
		}
	}
}
