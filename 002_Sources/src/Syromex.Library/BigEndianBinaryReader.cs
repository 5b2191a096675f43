using System;
using System.IO;
using System.Text;

namespace Syromex.Library
{
    public class BigEndianBinaryReader : IDisposable
    {
        public BigEndianBinaryReader(Stream input)
        {
            this.reader = new BinaryReader(input);
        }

        public BigEndianBinaryReader(Stream input, Encoding encoding)
        {
            this.reader = new BinaryReader(input, encoding);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Close()
        {
            this.reader.Close();
        }

        protected virtual void Dispose(bool disposing)
        {
            this.reader.Close();
        }

        public virtual int PeekChar()
        {
            return this.reader.PeekChar();
        }

        public virtual int Read()
        {
            return this.reader.Read();
        }

        public virtual int Read(byte[] buffer, int index, int count)
        {
            return this.reader.Read(buffer, index, count);
        }

        public virtual int Read(char[] buffer, int index, int count)
        {
            return this.reader.Read(buffer, index, count);
        }

        public virtual bool ReadBoolean()
        {
            return this.reader.ReadBoolean();
        }

        public virtual byte ReadByte()
        {
            return this.reader.ReadByte();
        }

        public virtual byte[] ReadBytes(int count)
        {
            return this.reader.ReadBytes(count);
        }

        public virtual char ReadChar()
        {
            return this.reader.ReadChar();
        }

        public virtual char[] ReadChars(int count)
        {
            return this.reader.ReadChars(count);
        }

        public virtual float ReadSingle()
        {
            return BigEndianBitConverter.ToSingle(this.reader.ReadBytes(System.Runtime.InteropServices.Marshal.SizeOf(typeof(float))), 0);
        }

        public virtual double ReadDouble()
        {
            return BigEndianBitConverter.ToDouble(this.reader.ReadBytes(System.Runtime.InteropServices.Marshal.SizeOf(typeof(double))), 0);
        }

        public virtual short ReadInt16()
        {
            return ByteOrder.FromBigEndianInt16(this.reader.ReadInt16());
        }

        public virtual int ReadInt32()
        {
            return ByteOrder.FromBigEndianInt32(this.reader.ReadInt32());
        }

        public virtual long ReadInt64()
        {
            return ByteOrder.FromBigEndianInt64(this.reader.ReadInt64());
        }

        public virtual sbyte ReadSByte()
        {
            return this.reader.ReadSByte();
        }

        public virtual string ReadString()
        {
            return this.reader.ReadString();
        }

        public virtual ushort ReadUInt16()
        {
            return ByteOrder.FromBigEndianUInt16(this.reader.ReadUInt16());
        }

        public virtual uint ReadUInt32()
        {
            return ByteOrder.FromBigEndianUInt32(this.reader.ReadUInt32());
        }

        public virtual ulong ReadUInt64()
        {
            return ByteOrder.FromBigEndianUInt64(this.reader.ReadUInt64());
        }

        public virtual Stream BaseStream
        {
            get
            {
                return this.reader.BaseStream;
            }
        }

        private BinaryReader reader;
    }
}
