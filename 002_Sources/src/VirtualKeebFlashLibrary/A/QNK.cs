namespace A;

using System;

[Marker]
public static class ByteOrder
{
    [Marker]
    public static short ToBigEndianInt16(short value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt16(value) : value;

    [Marker]
    public static int ToBigEndianInt32(int value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt32(value) : value;

    [Marker]
    public static long ToBigEndianInt64(long value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt64(value) : value;

    [Marker]
    public static ushort ToBigEndianUInt16(ushort value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt16(value) : value;

    [Marker]
    public static uint ToBigEndianUInt32(uint value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt32(value) : value;

    [Marker]
    public static ulong ToBigEndianUInt64(ulong value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt64(value) : value;

    [Marker]
    public static float ToBigEndianSingle(float value) => BitConverter.IsLittleEndian ? ByteOrder.SwapSingle(value) : value;

    [Marker]
    public static double ToBigEndianDouble(double value) => BitConverter.IsLittleEndian ? ByteOrder.SwapDouble(value) : value;

    [Marker]
    public static long FromBigEndianInt64(long value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt64(value) : value;

    [Marker]
    public static int FromBigEndianInt32(int value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt32(value) : value;

    [Marker]
    public static short FromBigEndianInt16(short value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt16(value) : value;

    [Marker]
    public static ulong FromBigEndianUInt64(ulong value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt64(value) : value;

    [Marker]
    public static uint FromBigEndianUInt32(uint value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt32(value) : value;

    [Marker]
    public static ushort FromBigEndianUInt16(ushort value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt16(value) : value;

    [Marker]
    public static float FromBigEndianSingle(float value) => BitConverter.IsLittleEndian ? ByteOrder.SwapSingle(value) : value;

    [Marker]
    public static double FromBigEndianDouble(double value) => BitConverter.IsLittleEndian ? ByteOrder.SwapDouble(value) : value;

    [Marker]
    public static short ToLittleEndianInt16(short value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt16(value);

    [Marker]
    public static int ToLittleEndianInt32(int value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt32(value);

    [Marker]
    public static long ToLittleEndianInt64(long value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt64(value);

    [Marker]
    public static ushort ToLittleEndianUInt16(ushort value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt16(value);

    [Marker]
    public static uint ToLittleEndianUInt32(uint value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt32(value);

    [Marker]
    public static ulong ToLittleEndianUInt64(ulong value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt64(value);

    [Marker]
    public static float ToLittleEndianSingle(float value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapSingle(value);

    [Marker]
    public static double ToLittleEndianDouble(double value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapDouble(value);

    [Marker]
    public static long FromLittleEndianInt64(long value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt64(value);

    [Marker]
    public static int FromLittleEndianInt32(int value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt32(value);

    [Marker]
    public static short FromLittleEndianInt16(short value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt16(value);

    [Marker]
    public static ulong FromLittleEndianUInt64(ulong value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt64(value);

    [Marker]
    public static uint FromLittleEndianUInt32(uint value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt32(value);

    [Marker]
    public static ushort FromLittleEndianUInt16(ushort value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt16(value);

    [Marker]
    public static float FromLittleEndianSingle(float value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapSingle(value);

    [Marker]
    public static double FromLittleEndianDouble(double value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapDouble(value);

    [Marker]
    public static short SwapInt16(short value) => (short)ByteOrder.SwapUInt16((ushort)value);

    [Marker]
    public static int SwapInt32(int value) => (int)ByteOrder.SwapUInt32((uint)value);

    [Marker]
    public static long SwapInt64(long value) => (long)ByteOrder.SwapUInt64((ulong)value);

    [Marker]
    public static ushort SwapUInt16(ushort value) => (ushort)((((value & 0x00FF) << 8) | ((value & 0xFF00) >> 8)));

    [Marker]
    public static uint SwapUInt32(uint value) => ((value & 0x000000FF) << 24
    | (value & 0x0000FF00) << 8
    | (value & 0x00FF0000) >> 8
    | (value & 0xFF000000) >> 24);

    [Marker]
    public static ulong SwapUInt64(ulong value) => ((value & 0x00000000000000FF) << 56
    | (value & 0x000000000000FF00) << 40
    | (value & 0x0000000000FF0000) << 24
    | (value & 0x00000000FF000000) << 8
    | (value & 0x000000FF00000000) >> 8
    | (value & 0x0000FF0000000000) >> 24
    | (value & 0x00FF000000000000) >> 40
    | (value & 0xFF00000000000000) >> 56);

    [Marker]
    public static float SwapSingle(float value)
    {
        var bytes = BitConverter.GetBytes(value);
        ByteOrder.ReverseBytes(ref bytes);
        return BitConverter.ToSingle(bytes, 0);
    }

    [Marker]
    public static double SwapDouble(double value)
    {
        var bytes = BitConverter.GetBytes(value);
        ByteOrder.ReverseBytes(ref bytes);
        return BitConverter.ToDouble(bytes, 0);
    }

    public static void ReverseBytes(ref byte[] bytes) // flip
    {
        for (int length = bytes.Length, index = 0; index < length / 2; index++)
        {
            byte temp = bytes[index];
            int mirror = length - 1 - index;
            bytes[index] = bytes[mirror];
            bytes[mirror] = temp;
        }
    }

    [Marker]
    public static int PopCountInt32(int value)
    {
        value = (value & 0x55555555) + ((value >> 1) & 0x55555555);
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value & 0x0F0F0F0F) + ((value >> 4) & 0x0F0F0F0F);
        value = (value & 0x00FF00FF) + ((value >> 8) & 0x00FF00FF);
        value = (value & 0x0000FFFF) + ((value >> 16) & 0x0000FFFF);
        return value;
    }

    [Marker]
    public static int PopCountInt32Fast(int value)
    {
        value -= (value >> 1) & 0x55555555;
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value + (value >> 4)) & 0x0F0F0F0F;
        value = value + (value >> 8);
        value = value + (value >> 16);
        return (value & 0x0000003F);
    }

    [Marker]
    public static uint PopCountUInt32(uint value)
    {
        value = (value & 0x55555555) + ((value >> 1) & 0x55555555);
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value & 0x0F0F0F0F) + ((value >> 4) & 0x0F0F0F0F);
        value = (value & 0x00FF00FF) + ((value >> 8) & 0x00FF00FF);
        value = (value & 0x0000FFFF) + ((value >> 16) & 0x0000FFFF);
        return value;
    }

    [Marker]
    public static uint PopCountUInt32Fast(uint value)
    {
        value -= (value >> 1) & 0x55555555;
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value + (value >> 4)) & 0x0F0F0F0F;
        value = value + (value >> 8);
        value = value + (value >> 16);
        return (value & 0x0000003F);
    }
}
