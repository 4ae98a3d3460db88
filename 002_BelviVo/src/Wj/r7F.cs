using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace Wj
{
    /// <summary>
    /// The local licence file: the licence record as JSON, encrypted for the Windows user (data
    /// protection) and stored as Base64 text.
    /// </summary>
    public class r7F
    {
        private readonly string _path;

        public r7F(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Reads the licence record. A missing or empty file gives null; a file that cannot be
        /// decrypted throws CryptographicException.
        /// </summary>
        public Jj3 KFY()
        {
            if (string.IsNullOrEmpty(_path) || !File.Exists(_path))
            {
                return null;
            }
            string text = File.ReadAllText(_path).Trim();
            if (text.Length == 0)
            {
                return null;
            }
            byte[] data;
            try
            {
                data = Convert.FromBase64String(text);
            }
            catch (FormatException ex)
            {
                throw new CryptographicException(ex.Message, ex);
            }
            return Jj3.fromJSON(Encoding.UTF8.GetString(Unprotect(data)));
        }

        /// <summary>
        /// Writes the licence record.
        /// </summary>
        public void Save(Jj3 record)
        {
            byte[] data = Protect(Encoding.UTF8.GetBytes(record.toJSON()));
            File.WriteAllText(_path, Convert.ToBase64String(data));
        }

        /// <summary>
        /// Deletes the file, so the next start begins without a licence.
        /// </summary>
        public void Reset()
        {
            if (File.Exists(_path))
            {
                File.Delete(_path);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] Unprotect(byte[] data)
        {
            return ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] Protect(byte[] data)
        {
            return ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser);
        }
    }
}
