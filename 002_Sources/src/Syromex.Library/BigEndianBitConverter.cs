using System;

namespace Syromex.Library
{
    public static class BigEndianBitConverter
    {
        public static short ToInt16(byte[] buffer, int offset)
        {
            short result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.ToInt16(buffer, offset);
            }
            else
            {
                result = (short)ByteOrder.SwapUInt16(BitConverter.ToUInt16(buffer, offset));
            }
            return result;
        }

        public static ushort ToUInt16(byte[] buffer, int offset)
        {
            ushort result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.ToUInt16(buffer, offset);
            }
            else
            {
                result = ByteOrder.SwapUInt16(BitConverter.ToUInt16(buffer, offset));
            }
            return result;
        }

        public static int ToInt32(byte[] buffer, int offset)
        {
            int result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.ToInt32(buffer, offset);
            }
            else
            {
                result = (int)ByteOrder.SwapUInt32(BitConverter.ToUInt32(buffer, offset));
            }
            return result;
        }

        public static uint ToUInt32(byte[] buffer, int offset)
        {
            uint result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.ToUInt32(buffer, offset);
            }
            else
            {
                result = ByteOrder.SwapUInt32(BitConverter.ToUInt32(buffer, offset));
            }
            return result;
        }

        public static long ToInt64(byte[] buffer, int offset)
        {
            long result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.ToInt64(buffer, offset);
            }
            else
            {
                result = (long)ByteOrder.SwapUInt64(BitConverter.ToUInt64(buffer, offset));
            }
            return result;
        }

        public static ulong ToUInt64(byte[] buffer, int offset)
        {
            ulong result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.ToUInt64(buffer, offset);
            }
            else
            {
                result = ByteOrder.SwapUInt64(BitConverter.ToUInt64(buffer, offset));
            }
            return result;
        }

        public static uint ToUInt32(byte[] buffer, int offset, int size)
        {
            uint result;
            if (size != 1)
            {
                if (size != 2)
                {
                    if (size != 3)
                    {
                        if (size != 4)
                        {
                            if (size != 8)
                            {
                                throw new InvalidOperationException();
                            }
                            result = (uint)BigEndianBitConverter.ToUInt64(buffer, offset);
                        }
                        else
                        {
                            result = BigEndianBitConverter.ToUInt32(buffer, offset);
                        }
                    }
                    else
                    {
                        result = BigEndianBitConverter.ToUInt16(buffer, offset + 1) + ((uint)buffer[offset] << 16);
                    }
                }
                else
                {
                    result = BigEndianBitConverter.ToUInt16(buffer, offset);
                }
            }
            else
            {
                result = buffer[offset];
            }
            return result;
        }

        public static long ToInt64(byte[] buffer, int offset, int size)
        {
            long result;
            if (size != 1)
            {
                if (size != 2)
                {
                    if (size != 3)
                    {
                        if (size != 4)
                        {
                            if (size != 8)
                            {
                                throw new InvalidOperationException();
                            }
                            result = BigEndianBitConverter.ToInt64(buffer, offset);
                        }
                        else
                        {
                            result = BigEndianBitConverter.ToInt32(buffer, offset);
                        }
                    }
                    else
                    {
                        result = (long)((ulong)(BigEndianBitConverter.ToUInt16(buffer, offset + 1) | buffer[offset] << 16));
                    }
                }
                else
                {
                    result = BigEndianBitConverter.ToInt16(buffer, offset);
                }
            }
            else
            {
                result = buffer[offset];
            }
            return result;
        }

        public static ulong ToUInt64(byte[] buffer, int offset, int size)
        {
            ulong result;
            if (size != 1)
            {
                if (size != 2)
                {
                    if (size != 3)
                    {
                        if (size != 4)
                        {
                            if (size != 8)
                            {
                                throw new InvalidOperationException();
                            }
                            result = BigEndianBitConverter.ToUInt64(buffer, offset);
                        }
                        else
                        {
                            result = BigEndianBitConverter.ToUInt32(buffer, offset);
                        }
                    }
                    else
                    {
                        result = BigEndianBitConverter.ToUInt16(buffer, offset + 1) + ((uint)buffer[offset] << 16);
                    }
                }
                else
                {
                    result = BigEndianBitConverter.ToUInt16(buffer, offset);
                }
            }
            else
            {
                result = buffer[offset];
            }
            return result;
        }

        public static float ToSingle(byte[] buffer, int offset)
        {
            float result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.ToSingle(buffer, offset);
            }
            else
            {
                result = ByteOrder.SwapSingle(BitConverter.ToSingle(buffer, offset));
            }
            return result;
        }

        public static double ToDouble(byte[] buffer, int offset)
        {
            double result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.ToDouble(buffer, offset);
            }
            else
            {
                result = ByteOrder.SwapDouble(BitConverter.ToDouble(buffer, offset));
            }
            return result;
        }

        public static byte[] GetBytes(bool value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(short value)
        {
            byte[] result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.GetBytes(value);
            }
            else
            {
                result = BitConverter.GetBytes(ByteOrder.SwapInt16(value));
            }
            return result;
        }

        public static byte[] GetBytes(int value)
        {
            byte[] result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.GetBytes(value);
            }
            else
            {
                result = BitConverter.GetBytes(ByteOrder.SwapInt32(value));
            }
            return result;
        }

        public static byte[] GetBytes(long value)
        {
            byte[] result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.GetBytes(value);
            }
            else
            {
                result = BitConverter.GetBytes(ByteOrder.SwapInt64(value));
            }
            return result;
        }

        public static byte[] GetBytes(ushort value)
        {
            byte[] result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.GetBytes(value);
            }
            else
            {
                result = BitConverter.GetBytes(ByteOrder.SwapUInt16(value));
            }
            return result;
        }

        public static byte[] GetBytes(uint value)
        {
            byte[] result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.GetBytes(value);
            }
            else
            {
                result = BitConverter.GetBytes(ByteOrder.SwapUInt32(value));
            }
            return result;
        }

        public static byte[] GetBytes(ulong value)
        {
            byte[] result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.GetBytes(value);
            }
            else
            {
                result = BitConverter.GetBytes(ByteOrder.SwapUInt64(value));
            }
            return result;
        }

        public static byte[] GetBytes(float value)
        {
            byte[] result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.GetBytes(value);
            }
            else
            {
                result = BitConverter.GetBytes(ByteOrder.SwapSingle(value));
            }
            return result;
        }

        public static byte[] GetBytes(double value)
        {
            byte[] result;
            if (!BitConverter.IsLittleEndian)
            {
                result = BitConverter.GetBytes(value);
            }
            else
            {
                result = BitConverter.GetBytes(ByteOrder.SwapDouble(value));
            }
            return result;
        }

        public static byte[] GetBytes(uint value, int size)
        {
            byte[] result;
            if (size != 1)
            {
                if (size != 2)
                {
                    if (size != 3)
                    {
                        if (size != 4)
                        {
                            if (size != 8)
                            {
                                throw new InvalidOperationException();
                            }
                            result = BigEndianBitConverter.GetBytes((ulong)value);
                        }
                        else
                        {
                            result = BigEndianBitConverter.GetBytes(value);
                        }
                    }
                    else
                    {
                        byte[] bytes = new byte[3];
                        bytes[0] = (byte)(value >> 16);
                        bytes[1] = (byte)(value >> 8);
                        bytes[2] = (byte)value;
                        result = bytes;
                    }
                }
                else
                {
                    result = BigEndianBitConverter.GetBytes((ushort)value);
                }
            }
            else
            {
                byte[] bytes = new byte[1];
                bytes[0] = (byte)value;
                result = bytes;
            }
            return result;
        }

        public static byte[] GetBytes(ulong value, int size)
        {
            byte[] result;
            if (size != 1)
            {
                if (size != 2)
                {
                    if (size != 3)
                    {
                        if (size != 4)
                        {
                            if (size != 8)
                            {
                                throw new InvalidOperationException();
                            }
                            result = BigEndianBitConverter.GetBytes(value);
                        }
                        else
                        {
                            result = BigEndianBitConverter.GetBytes((uint)value);
                        }
                    }
                    else
                    {
                        byte[] bytes = new byte[3];
                        bytes[0] = (byte)(value >> 16);
                        bytes[1] = (byte)(value >> 8);
                        bytes[2] = (byte)value;
                        result = bytes;
                    }
                }
                else
                {
                    result = BigEndianBitConverter.GetBytes((ushort)value);
                }
            }
            else
            {
                byte[] bytes = new byte[1];
                bytes[0] = (byte)value;
                result = bytes;
            }
            return result;
        }

        public static byte[] GetBytes(int value, int size)
        {
            return BigEndianBitConverter.GetBytes((uint)value, size);
        }
    }
}
