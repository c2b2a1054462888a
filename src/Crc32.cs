using System.Text;

/// <summary>
/// CRC-32 (polynomial 0xEDB88320) of a string's UTF-8 bytes, the key of the text table's content
/// lookup.
/// </summary>
public static class Crc32
{
    private static uint[] m_Table;

    public static uint GetCrc32(string str)
    {
        if (m_Table == null)
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            m_Table = table;
        }
        uint crc = 0xFFFFFFFF;
        foreach (byte b in Encoding.UTF8.GetBytes(str))
        {
            crc = m_Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
        }
        return crc ^ 0xFFFFFFFF;
    }
}
