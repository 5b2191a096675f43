using System;
using System.IO;
using System.Text;

namespace A
{
    public class NNK : IDisposable
    {
        public NNK(Stream output)
        {
            this.writer = new BinaryWriter(output);
        }

        public NNK(Stream output, Encoding encoding)
        {
            this.writer = new BinaryWriter(output, encoding);
        }

        public void Dispose()
        {
            this.Z(true);
            GC.SuppressFinalize(this);
        }

        public virtual void I()
        {
            this.writer.Close();
        }

        protected virtual void Z(bool disposing)
        {
            this.writer.Close();
        }

        public virtual void AB()
        {
            this.writer.Flush();
        }

        public virtual long BB(int offset, SeekOrigin origin)
        {
            return this.writer.Seek(offset, origin);
        }

        public virtual void CB(bool value)
        {
            this.writer.Write(value);
        }

        public virtual void CB(byte value)
        {
            this.writer.Write(value);
        }

        public virtual void CB(byte[] buffer)
        {
            this.writer.Write(buffer);
        }

        public virtual void CB(char[] chars)
        {
            this.writer.Write(chars);
        }

        public virtual void CB(sbyte value)
        {
            this.writer.Write(value);
        }

        public virtual void CB(char value)
        {
            this.writer.Write(value);
        }

        public virtual void CB(float value)
        {
            this.writer.Write(ByteOrder.ToBigEndianSingle(value));
        }

        public virtual void CB(double value)
        {
            this.writer.Write(ByteOrder.ToBigEndianDouble(value));
        }

        public virtual void CB(short value)
        {
            this.writer.Write(ByteOrder.ToBigEndianInt16(value));
        }

        public virtual void CB(int value)
        {
            this.writer.Write(ByteOrder.ToBigEndianInt32(value));
        }

        public virtual void CB(long value)
        {
            this.writer.Write(ByteOrder.ToBigEndianInt64(value));
        }

        public virtual void CB(string value)
        {
            this.writer.Write(value);
        }

        public virtual void CB(ushort value)
        {
            this.writer.Write(ByteOrder.ToBigEndianUInt16(value));
        }

        public virtual void CB(uint value)
        {
            this.writer.Write(ByteOrder.ToBigEndianUInt32(value));
        }

        public virtual void CB(ulong value)
        {
            this.writer.Write(ByteOrder.ToBigEndianUInt64(value));
        }

        public virtual void CB(byte[] buffer, int index, int count)
        {
            this.writer.Write(buffer, index, count);
        }

        public virtual void CB(char[] chars, int index, int count)
        {
            this.writer.Write(chars, index, count);
        }

        public virtual Stream DB
        {
            get
            {
                return this.writer.BaseStream;
            }
        }

        private BinaryWriter writer;
    }
}
