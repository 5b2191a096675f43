using System;

namespace Syromex.Library
{
    public static class LittleEndianBitConverter
    {
        public static int ToInt32(byte[] buffer, int offset, int size)
        {
            int result;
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
                            result = (int)BitConverter.ToUInt64(buffer, offset);
                        }
                        else
                        {
                            result = BitConverter.ToInt32(buffer, offset);
                        }
                    }
                    else
                    {
                        result = BitConverter.ToUInt16(buffer, offset) | buffer[offset + 2] << 16;
                    }
                }
                else
                {
                    result = BitConverter.ToInt16(buffer, offset);
                }
            }
            else
            {
                result = buffer[offset];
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
                            result = (uint)BitConverter.ToUInt64(buffer, offset);
                        }
                        else
                        {
                            result = BitConverter.ToUInt32(buffer, offset);
                        }
                    }
                    else
                    {
                        result = BitConverter.ToUInt16(buffer, offset) | (uint)buffer[offset + 2] << 16;
                    }
                }
                else
                {
                    result = BitConverter.ToUInt16(buffer, offset);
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
                            result = BitConverter.ToInt64(buffer, offset);
                        }
                        else
                        {
                            result = BitConverter.ToInt32(buffer, offset);
                        }
                    }
                    else
                    {
                        result = (long)((ulong)(BitConverter.ToUInt16(buffer, offset) | buffer[offset + 2] << 16));
                    }
                }
                else
                {
                    result = BitConverter.ToInt16(buffer, offset);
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
                            result = BitConverter.ToUInt64(buffer, offset);
                        }
                        else
                        {
                            result = BitConverter.ToUInt32(buffer, offset);
                        }
                    }
                    else
                    {
                        result = BitConverter.ToUInt16(buffer, offset) + ((uint)buffer[offset + 2] << 16);
                    }
                }
                else
                {
                    result = BitConverter.ToUInt16(buffer, offset);
                }
            }
            else
            {
                result = buffer[offset];
            }
            return result;
        }
    }
}
