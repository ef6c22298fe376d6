namespace Common
{
    /// <summary>
    /// LittleEndian is 0, so it is the default value.
    /// </summary>
    public enum ByteOrder
    {
        LittleEndian, BigEndian, BYTE0123 = LittleEndian
    }

    public enum HeadType
    {
        C, M, L, U, Invalid = -1, CLIENT = C, CLIENT_MODBASE = M, CLIENT_UHF = U
    }
}
