namespace A
{
    /// <summary>
    /// Joins two strings.
    /// </summary>
    public static class VVK
    {
        public static string I(string first, string second)
        {
            return string.Concat(first, second);
        }
    }

}
