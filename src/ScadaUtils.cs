namespace Scada
{
    /// <summary>
    /// Utilities of the SCADA system.
    /// </summary>
    public static class ScadaUtils
    {
        /// <summary>
        /// Converts hex text to bytes. Text that is not hex throws FormatException when throwOnFail,
        /// else gives null.
        /// </summary>
        public static byte[]? HexToBytes(string s, bool skipWhiteSpace, bool throwOnFail)
        {
            if (skipWhiteSpace)
                s = string.Concat(s.Where(c => !char.IsWhiteSpace(c)));

            try
            {
                return Convert.FromHexString(s);
            }
            catch (FormatException) when (!throwOnFail)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts bytes to upper-case hex text; null gives an empty string.
        /// </summary>
        public static string BytesToHex(byte[]? bytes)
        {
            return bytes == null ? "" : Convert.ToHexString(bytes);
        }
    }
}
