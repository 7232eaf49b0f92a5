namespace TagLib
{
    /// <summary>
    /// Indicates the text encoding used to convert between a <see cref="ByteVector" /> and a
    /// <see cref="string" />.
    /// </summary>
    public enum StringType
    {
        /// <summary>
        /// 7-bit ASCII text.
        /// </summary>
        ASCII
    }
}
