namespace ZALRELIN.Serialization
{
    /// <summary>
    /// Property list file formats.
    /// </summary>
    public enum NSPropertyListFormat
    {
        Unknown = 0,
        XML = 1,
        Binary = 2,
    }
}
