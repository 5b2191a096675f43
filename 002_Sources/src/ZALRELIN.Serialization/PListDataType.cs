/*
 * Marker bytes of binary property lists: masking with Mask (0xF0) gives the object type, and the
 * low nibble holds a length, a size code such as Bit32, or a singleton such as True.
 */
namespace ZALRELIN.Serialization
{
    /// <summary>
    /// Marker bytes of the binary property list format.
    /// </summary>
    internal enum PListDataType : byte
    {
        Null = 0x00,
        /// <summary>
        /// Null and Bit8 share 0x00, so converting the byte back to a name cannot tell them apart.
        /// </summary>
        Bit8 = 0x00,
        Bit16 = 0x01,
        Bit32 = 0x02,
        Bit64 = 0x03,
        Bit128 = 0x04,
        False = 0x08,
        True = 0x09,
        Fill = 0x0F,
        Integer = 0x10,
        Real = 0x20,
        Date = 0x30,
        Data = 0x40,
        String = 0x50,
        UnicodeString = 0x60,
        UTF8String = 0x70,
        UID = 0x80,
        Array = 0xA0,
        Set = 0xC0,
        Dict = 0xD0,
        Mask = 0xF0,
    }
}
