namespace System
{
    /// <summary>
    /// This class contains extension methods for the <see cref="System.String"/> class.
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// Trims a <see cref="string"/> of any BOM (Byte order mark) and the typicals white space characters.
        /// </summary>
        /// <param name="str">
        /// A <see cref="string"/> to be trimmed.
        /// </param>
        /// <returns>
        /// The trimmed <see cref="string"/>.
        /// </returns>
        internal static string TrimWithBOM(this string str)
        {
            return str.Trim().Trim(new char[] { '\uFEFF', '\u200B' });
        }
    }
}
