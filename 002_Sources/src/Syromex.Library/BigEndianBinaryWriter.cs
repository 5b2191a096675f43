using System;
using System.IO;
using System.Text;

namespace Syromex.Library
{
    public class BigEndianBinaryWriter : IDisposable
    {
        public BigEndianBinaryWriter(Stream output)
        {
            this.writer = new BinaryWriter(output);
        }

        public BigEndianBinaryWriter(Stream output, Encoding encoding)
        {
            this.writer = new BinaryWriter(output, encoding);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Close()
        {
            this.writer.Close();
        }

        protected virtual void Dispose(bool disposing)
        {
            this.writer.Close();
        }

        public virtual void Flush()
        {
            this.writer.Flush();
        }

        public virtual long Seek(int offset, SeekOrigin origin)
        {
            return this.writer.Seek(offset, origin);
        }

        public virtual void Write(bool value)
        {
            this.writer.Write(value);
        }

        public virtual void Write(byte value)
        {
            this.writer.Write(value);
        }

        public virtual void Write(byte[] buffer)
        {
            this.writer.Write(buffer);
        }

        public virtual void Write(char[] chars)
        {
            this.writer.Write(chars);
        }

        public virtual void Write(sbyte value)
        {
            this.writer.Write(value);
        }

        public virtual void Write(char value)
        {
            this.writer.Write(value);
        }

        public virtual void Write(float value)
        {
            this.writer.Write(ByteOrder.ToBigEndianSingle(value));
        }

        public virtual void Write(double value)
        {
            this.writer.Write(ByteOrder.ToBigEndianDouble(value));
        }

        public virtual void Write(short value)
        {
            this.writer.Write(ByteOrder.ToBigEndianInt16(value));
        }

        public virtual void Write(int value)
        {
            this.writer.Write(ByteOrder.ToBigEndianInt32(value));
        }

        public virtual void Write(long value)
        {
            this.writer.Write(ByteOrder.ToBigEndianInt64(value));
        }

        public virtual void Write(string value)
        {
            this.writer.Write(value);
        }

        public virtual void Write(ushort value)
        {
            this.writer.Write(ByteOrder.ToBigEndianUInt16(value));
        }

        public virtual void Write(uint value)
        {
            this.writer.Write(ByteOrder.ToBigEndianUInt32(value));
        }

        public virtual void Write(ulong value)
        {
            this.writer.Write(ByteOrder.ToBigEndianUInt64(value));
        }

        public virtual void Write(byte[] buffer, int index, int count)
        {
            this.writer.Write(buffer, index, count);
        }

        public virtual void Write(char[] chars, int index, int count)
        {
            this.writer.Write(chars, index, count);
        }

        public virtual Stream BaseStream
        {
            get
            {
                return this.writer.BaseStream;
            }
        }

        private BinaryWriter writer;
    }
}
