namespace A
{
    /// <summary>
    /// Tells two pointers apart.
    /// </summary>
    public static class XVK
    {
        public static bool I(System.IntPtr first, System.IntPtr second)
        {
            return first != second;
        }
    }
}
