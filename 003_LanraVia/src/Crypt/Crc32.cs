namespace LanraVia.Crypt
{
    /// <summary>
    /// CRC-32 as in zip and PNG (polynomial 0xEDB88320), over data added in pieces.
    /// </summary>
    public class Crc32
    {
        static readonly uint[] _table = CreateTable();

        uint _crc = 0xFFFFFFFF;

        static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        public void AddData(byte[] data)
        {
            if (data == null)
                return;
            foreach (byte b in data)
                _crc = _table[(_crc ^ b) & 0xFF] ^ (_crc >> 8);
        }

        public uint Crc32Value => _crc ^ 0xFFFFFFFF;
    }
}
