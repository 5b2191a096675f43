using System;

namespace A
{
    public static class ONK
    {
        public static short I(byte[] buffer, int offset)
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

        public static ushort xu(byte[] buffer, int offset)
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

        public static int xv(byte[] buffer, int offset)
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

        public static uint xw(byte[] buffer, int offset)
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

        public static long xx(byte[] buffer, int offset)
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

        public static ulong xy(byte[] buffer, int offset)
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

        public static uint I(byte[] buffer, int offset, int size)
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
                            result = (uint)ONK.xy(buffer, offset);
                        }
                        else
                        {
                            result = ONK.xw(buffer, offset);
                        }
                    }
                    else
                    {
                        result = (uint)(ONK.xu(buffer, offset + 1) + ((uint)buffer[offset] << 16));
                    }
                }
                else
                {
                    result = ONK.xu(buffer, offset);
                }
            }
            else
            {
                result = buffer[offset];
            }
            return result;
        }

        public static long yb(byte[] buffer, int offset, int size)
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
                            result = ONK.xx(buffer, offset);
                        }
                        else
                        {
                            result = (long)ONK.xv(buffer, offset);
                        }
                    }
                    else
                    {
                        result = (long)((ulong)(ONK.xu(buffer, offset + 1) | buffer[offset] << 16));
                    }
                }
                else
                {
                    result = ONK.I(buffer, offset);
                }
            }
            else
            {
                result = (long)((int)buffer[offset]);
            }
            return result;
        }

        public static ulong yc(byte[] buffer, int offset, int size)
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
                            result = ONK.xy(buffer, offset);
                        }
                        else
                        {
                            result = (ulong)ONK.xw(buffer, offset);
                        }
                    }
                    else
                    {
                        result = (ulong)(ONK.xu(buffer, offset + 1) + ((uint)buffer[offset] << 16));
                    }
                }
                else
                {
                    result = (ulong)ONK.xu(buffer, offset);
                }
            }
            else
            {
                result = (ulong)buffer[offset];
            }
            return result;
        }

        public static float xz(byte[] buffer, int offset)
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

        public static double ya(byte[] buffer, int offset)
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

        public static byte[] I(bool value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] I(short value)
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

        public static byte[] I(int value)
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

        public static byte[] Z(long value)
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

        public static byte[] I(ushort value)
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

        public static byte[] Z(uint value)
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

        public static byte[] Z(ulong value)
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

        public static byte[] I(float value)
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

        public static byte[] I(double value)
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

        public static byte[] Z(uint value, int size)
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
                            result = ONK.Z((ulong)value);
                        }
                        else
                        {
                            result = ONK.Z(value);
                        }
                    }
                    else
                    {
                        byte[] array = new byte[3];
                        array[0] = (byte)(value >> 16);
                        array[1] = (byte)(value >> 8);
                        array[2] = (byte)value;
                        result = array;
                    }
                }
                else
                {
                    result = ONK.I((ushort)value);
                }
            }
            else
            {
                byte[] array2 = new byte[1];
                array2[0] = (byte)value;
                result = array2;
            }
            return result;
        }

        public static byte[] Z(ulong value, int size)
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
                            result = ONK.Z(value);
                        }
                        else
                        {
                            result = ONK.Z((uint)value);
                        }
                    }
                    else
                    {
                        byte[] array = new byte[3];
                        array[0] = (byte)(value >> 16);
                        array[1] = (byte)(value >> 8);
                        array[2] = (byte)value;
                        result = array;
                    }
                }
                else
                {
                    result = ONK.I((ushort)value);
                }
            }
            else
            {
                byte[] array2 = new byte[1];
                array2[0] = (byte)value;
                result = array2;
            }
            return result;
        }

        public static byte[] Z(int value, int size)
        {
            return ONK.Z((uint)value, size);
        }
    }
}
