using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Wj
{
    /// <summary>
    /// Decrypts a resource file of the licence server (AES, the IV before the data).
    /// </summary>
    public static class vb1
    {
        public static void decryptResource(string source, string destination, string key)
        {
            using (Aes aes = Aes.Create())
            using (FileStream input = File.OpenRead(source))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                if (input.Read(iv, 0, iv.Length) != iv.Length)
                {
                    throw new CryptographicException();
                }
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                aes.IV = iv;
                using (CryptoStream decrypted = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (FileStream output = File.Create(destination))
                {
                    decrypted.CopyTo(output);
                }
            }
        }
    }
}
