namespace A
{
    /// <summary>
    /// Joins three strings.
    /// </summary>
    public static class VZK
    {
        public static string I(string first, string second, string third)
        {
            return string.Concat(first, second, third);
        }
    }
}
