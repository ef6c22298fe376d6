namespace Common
{
    /// <summary>
    /// LittleEndian is 0, so it is the default value.
    /// </summary>
    public enum ByteOrder
    {
        LittleEndian, BigEndian
    }

    public enum HeadType
    {
        C, M, L, U
    }
}
