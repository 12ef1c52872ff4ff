namespace StreamExtensions
{
    /// <summary>
    /// Byte order of the multi-byte values ExtendedBinaryReader reads.
    /// </summary>
    public enum Endian
    {
        LittleEndian, BigEndian
    }
}
