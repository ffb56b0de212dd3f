/*
 * Decrypts Base64-encoded AES ciphertext back into text using a key and IV supplied by the caller.
 * Both methods follow the same steps: Base64-decode the value, configure an Aes instance, then
 * read a CryptoStream over the bytes through a StreamReader. They differ only in cipher mode: ECB
 * in DecryptAES and CBC in DecryptAES256. Every failure is passed to
 * ExceptionCheck.DBExceptionCheck with PageID.Other and returned as an empty string, so a caller
 * cannot tell a failed decryption from an empty plaintext.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using VallaTro.Service;

namespace VallaTro.AppConvert
{
    /// <summary>
    /// AES復号化クラス
    /// </summary>
    public static class Decrypter
    {
		/// <summary>
		/// The key length selects the AES variant (16, 24 or 32 bytes); any other length makes the
		/// Key assignment throw, which ends in the general catch and an empty string.
		/// </summary>
		public static string DecryptAES(string value, byte[] key, byte[] ivs)
		{
			try
			{
				// Base64でのエンコード文字列 → byte[]
				var encodedBytes = Convert.FromBase64String (value);

                // AES暗号プロバイダの初期化
                using (Aes aes = Aes.Create()){
                    aes.Mode = CipherMode.ECB;
                    // PKCS7 padding is removed from the last block; a ciphertext whose length is
                    // not a multiple of 16, or whose padding bytes do not check out, makes the
                    // read throw.
                    aes.Padding = PaddingMode.PKCS7;
                    aes.Key = key;
                    aes.IV = ivs;

                    ICryptoTransform cryptTranceform = aes.CreateDecryptor();

                    // 暗号化ストリーム
                    using (var memoryStream = new MemoryStream(encodedBytes))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptTranceform, CryptoStreamMode.Read))
                        {
                            // 復号
                            using (StreamReader streamReader = new StreamReader(cryptoStream))
                            {
                                // ReadToEnd pulls the whole plaintext through the decryptor, and
                                // StreamReader decodes it as UTF-8 unless a byte-order mark says
                                // otherwise.
                                return streamReader.ReadToEnd();
                            }
                        }
                    }
                }

			}
			catch (ArgumentNullException exception)
			{
				// ArgumentNullException must be caught before ArgumentException because it derives
				// from it; a null value reaches here from FromBase64String.
				VallaTro.Service.ExceptionCheck.DBExceptionCheck (exception, VallaTro.AppLog.PageID.Other);
				return "";
			}
			catch (ArgumentException exception)
			{
				VallaTro.Service.ExceptionCheck.DBExceptionCheck (exception, VallaTro.AppLog.PageID.Other);
				return "";
			}
			catch (FormatException exception)
			{
				VallaTro.Service.ExceptionCheck.DBExceptionCheck (exception, VallaTro.AppLog.PageID.Other);
				return "";
			}
    		catch (Exception exception)
			{
				VallaTro.Service.ExceptionCheck.DBExceptionCheck (exception, VallaTro.AppLog.PageID.Other);
				return "";
			}
		}

		/// <summary>
		/// AES256ビット復号化メソッド
		/// </summary>
		/// <param name="value">復号化対象の文字列</param>
		/// <param name="key">復号化キー byte</param>
		/// <param name="ivs">復号化 iv byte</param>
		/// <returns>復号化された文字列</returns>
		public static string DecryptAES256(string value, byte[] key, byte[] ivs)
		{
			try
			{
				// Base64でのエンコード文字列 → byte[]
				var encodedBytes = Convert.FromBase64String(value);

				using (Aes aes = Aes.Create())
				{
					// In CBC each block is XORed with the previous ciphertext block, and the first
					// block with the IV, so a wrong 16-byte IV garbles only the first 16 bytes of
					// plaintext.
					aes.Mode = CipherMode.CBC;
					aes.Padding = PaddingMode.PKCS7;

					aes.Key = key;
					aes.IV = ivs;

					ICryptoTransform cryptTranceform = aes.CreateDecryptor();

					// 暗号化ストリーム
					using (var memoryStream = new MemoryStream(encodedBytes))
					{
						using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptTranceform, CryptoStreamMode.Read))
						{
							// 復号
							using (StreamReader streamReader = new StreamReader(cryptoStream))
							{
								return streamReader.ReadToEnd();
							}
						}
					}
				}
			}
			catch (ArgumentNullException exception)
			{
				VallaTro.Service.ExceptionCheck.DBExceptionCheck(exception, VallaTro.AppLog.PageID.Other);
				return "";
			}
			catch (ArgumentException exception)
			{
				VallaTro.Service.ExceptionCheck.DBExceptionCheck(exception, VallaTro.AppLog.PageID.Other);
				return "";
			}
			catch (FormatException exception)
			{
				VallaTro.Service.ExceptionCheck.DBExceptionCheck(exception, VallaTro.AppLog.PageID.Other);
				return "";
			}
			catch (Exception exception)
			{
				VallaTro.Service.ExceptionCheck.DBExceptionCheck(exception, VallaTro.AppLog.PageID.Other);
				return "";
			}
		}
    }
}
