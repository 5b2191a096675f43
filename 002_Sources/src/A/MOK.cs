namespace A
{
    /// <summary>
    /// Byte helpers.
    /// </summary>
    public static class MOK
    {
        /// <summary>
        /// Gets the UTF-8 bytes of a string.
        /// </summary>
        public static byte[] Z(string text)
        {
            return System.Text.Encoding.UTF8.GetBytes(text);
        }
    }
}
