namespace Syromex.Library;

using System;

public static class ByteOrder
{
    public static short ToBigEndianInt16(this short value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt16(value) : value;

    public static int ToBigEndianInt32(this int value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt32(value) : value;

    public static long ToBigEndianInt64(this long value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt64(value) : value;

    public static ushort ToBigEndianUInt16(this ushort value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt16(value) : value;

    public static uint ToBigEndianUInt32(this uint value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt32(value) : value;

    public static ulong ToBigEndianUInt64(this ulong value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt64(value) : value;

    public static float ToBigEndianSingle(this float value) => BitConverter.IsLittleEndian ? ByteOrder.SwapSingle(value) : value;

    public static double ToBigEndianDouble(this double value) => BitConverter.IsLittleEndian ? ByteOrder.SwapDouble(value) : value;

    public static long FromBigEndianInt64(this long value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt64(value) : value;

    public static int FromBigEndianInt32(this int value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt32(value) : value;

    public static short FromBigEndianInt16(this short value) => BitConverter.IsLittleEndian ? ByteOrder.SwapInt16(value) : value;

    public static ulong FromBigEndianUInt64(this ulong value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt64(value) : value;

    public static uint FromBigEndianUInt32(this uint value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt32(value) : value;

    public static ushort FromBigEndianUInt16(this ushort value) => BitConverter.IsLittleEndian ? ByteOrder.SwapUInt16(value) : value;

    public static float FromBigEndianSingle(this float value) => BitConverter.IsLittleEndian ? ByteOrder.SwapSingle(value) : value;

    public static double FromBigEndianDouble(this double value) => BitConverter.IsLittleEndian ? ByteOrder.SwapDouble(value) : value;

    public static short ToLittleEndianInt16(this short value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt16(value);

    public static int ToLittleEndianInt32(this int value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt32(value);

    public static long ToLittleEndianInt64(this long value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt64(value);

    public static ushort ToLittleEndianUInt16(this ushort value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt16(value);

    public static uint ToLittleEndianUInt32(this uint value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt32(value);

    public static ulong ToLittleEndianUInt64(this ulong value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt64(value);

    public static float ToLittleEndianSingle(this float value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapSingle(value);

    public static double ToLittleEndianDouble(this double value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapDouble(value);

    public static long FromLittleEndianInt64(this long value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt64(value);

    public static int FromLittleEndianInt32(this int value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt32(value);

    public static short FromLittleEndianInt16(this short value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapInt16(value);

    public static ulong FromLittleEndianUInt64(this ulong value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt64(value);

    public static uint FromLittleEndianUInt32(this uint value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt32(value);

    public static ushort FromLittleEndianUInt16(this ushort value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapUInt16(value);

    public static float FromLittleEndianSingle(this float value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapSingle(value);

    public static double FromLittleEndianDouble(this double value) => BitConverter.IsLittleEndian ? value : ByteOrder.SwapDouble(value);

    public static short SwapInt16(this short value) => (short)ByteOrder.SwapUInt16((ushort)value);

    public static int SwapInt32(this int value) => (int)ByteOrder.SwapUInt32((uint)value);

    public static long SwapInt64(this long value) => (long)ByteOrder.SwapUInt64((ulong)value);

    public static ushort SwapUInt16(this ushort value) => (ushort)((((value & 0x00FF) << 8) | ((value & 0xFF00) >> 8)));

    public static uint SwapUInt32(this uint value) => ((value & 0x000000FF) << 24
    | (value & 0x0000FF00) << 8
    | (value & 0x00FF0000) >> 8
    | (value & 0xFF000000) >> 24);

    public static ulong SwapUInt64(this ulong value) => ((value & 0x00000000000000FF) << 56
    | (value & 0x000000000000FF00) << 40
    | (value & 0x0000000000FF0000) << 24
    | (value & 0x00000000FF000000) << 8
    | (value & 0x000000FF00000000) >> 8
    | (value & 0x0000FF0000000000) >> 24
    | (value & 0x00FF000000000000) >> 40
    | (value & 0xFF00000000000000) >> 56);

    public static float SwapSingle(this float value)
    {
        var bytes = BitConverter.GetBytes(value);
        ByteOrder.ReverseBytes(ref bytes);
        return BitConverter.ToSingle(bytes, 0);
    }

    public static double SwapDouble(this double value)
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

    public static int PopCountInt32(this int value)
    {
        value = (value & 0x55555555) + ((value >> 1) & 0x55555555);
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value & 0x0F0F0F0F) + ((value >> 4) & 0x0F0F0F0F);
        value = (value & 0x00FF00FF) + ((value >> 8) & 0x00FF00FF);
        value = (value & 0x0000FFFF) + ((value >> 16) & 0x0000FFFF);
        return value;
    }

    public static int PopCountInt32Fast(this int value)
    {
        value -= (value >> 1) & 0x55555555;
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value + (value >> 4)) & 0x0F0F0F0F;
        value = value + (value >> 8);
        value = value + (value >> 16);
        return (value & 0x0000003F);
    }

    public static uint PopCountUInt32(this uint value)
    {
        value = (value & 0x55555555) + ((value >> 1) & 0x55555555);
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value & 0x0F0F0F0F) + ((value >> 4) & 0x0F0F0F0F);
        value = (value & 0x00FF00FF) + ((value >> 8) & 0x00FF00FF);
        value = (value & 0x0000FFFF) + ((value >> 16) & 0x0000FFFF);
        return value;
    }

    public static uint PopCountUInt32Fast(this uint value)
    {
        value -= (value >> 1) & 0x55555555;
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value + (value >> 4)) & 0x0F0F0F0F;
        value = value + (value >> 8);
        value = value + (value >> 16);
        return (value & 0x0000003F);
    }
}
