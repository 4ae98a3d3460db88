using System.Globalization;
using System.Text;
using LanraVia.Crypt;

namespace LanraVia.Tiles
{
    public static class TileSimpleCrypter
    {
        /// <summary>
        /// The check value stored with a map to tell the right key from a wrong one: the CRC-32
        /// of the key as eight hex digits; empty without a key.
        /// </summary>
        public static string CheckSum(string key)
        {
            if (string.IsNullOrEmpty(key))
                return "";
            var crc = new Crc32();
            crc.AddData(Encoding.UTF8.GetBytes(key));
            return crc.Crc32Value.ToString("X8", CultureInfo.InvariantCulture);
        }
    }
}
