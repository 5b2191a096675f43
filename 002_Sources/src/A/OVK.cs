namespace A
{
    /// <summary>
    /// Gets the length of an object array.
    /// </summary>
    public static class OVK
    {
        public static int I(object[] values)
        {
            return values.Length;
        }
    }
}
