/*
 * AES for the web-activity token: AES-ECB with PKCS7 padding, the key string's UTF-8 bytes as
 * the key (16 characters give AES-128), Base64 text outside. The callers use AESHelper without a
 * using line, so it sits in the global namespace; the namespace Encrypt that other files name in
 * using lines is declared here and holds nothing.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Encrypt { }

public static class AESHelper
{
    public static string AesEncrypt(string plainText, string key)
    {
        byte[] data = Encoding.UTF8.GetBytes(plainText);
        using (Aes aes = Create(key))
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }

    public static string AesDecrypt(string cipherText, string key)
    {
        byte[] data = Convert.FromBase64String(cipherText);
        using (Aes aes = Create(key))
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
        {
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }

    static Aes Create(string key)
    {
        Aes aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(key);
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }
}
