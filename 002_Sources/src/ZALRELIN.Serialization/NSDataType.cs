/*
 * Names the kinds of value a property list can hold, numbered 0 to 10, with Unknown as zero.
 */
namespace ZALRELIN.Serialization
{
    /// <summary>
    /// Property list value types.
    /// </summary>
    public enum NSDataType
    {
        Unknown = 0,
        Null = 1,
        Boolean = 2,
        Integer = 3,
        Real = 4,
        Date = 5,
        Data = 6,
        String = 7,
        UID = 8,
        Array = 9,
        Dict = 10,
    }
}
