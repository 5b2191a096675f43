using System;
using System.IO;
using System.Text;

namespace A
{
    public class MNK : IDisposable
    {
        public MNK(Stream input)
        {
            this.reader = new BinaryReader(input);
        }

        public MNK(Stream input, Encoding encoding)
        {
            this.reader = new BinaryReader(input, encoding);
        }

        public void Dispose()
        {
            this.I(true);
            GC.SuppressFinalize(this);
        }

        public void RB()
        {
            this.reader.Close();
        }

        protected virtual void I(bool disposing)
        {
            this.reader.Close();
        }

        public virtual int Z()
        {
            return this.reader.PeekChar();
        }

        public virtual int AB()
        {
            return this.reader.Read();
        }

        public virtual int AB(byte[] buffer, int index, int count)
        {
            return this.reader.Read(buffer, index, count);
        }

        public virtual int AB(char[] buffer, int index, int count)
        {
            return this.reader.Read(buffer, index, count);
        }

        public virtual bool BB()
        {
            return this.reader.ReadBoolean();
        }

        public virtual byte CB()
        {
            return this.reader.ReadByte();
        }

        public virtual byte[] DB(int count)
        {
            return this.reader.ReadBytes(count);
        }

        public virtual char EB()
        {
            return this.reader.ReadChar();
        }

        public virtual char[] FB(int count)
        {
            return this.reader.ReadChars(count);
        }

        public virtual float GB()
        {
            return ONK.xz(this.reader.ReadBytes(System.Runtime.InteropServices.Marshal.SizeOf(typeof(float))), 0);
        }

        public virtual double HB()
        {
            return ONK.ya(this.reader.ReadBytes(System.Runtime.InteropServices.Marshal.SizeOf(typeof(double))), 0);
        }

        public virtual short IB()
        {
            return ByteOrder.FromBigEndianInt16(this.reader.ReadInt16());
        }

        public virtual int JB()
        {
            return ByteOrder.FromBigEndianInt32(this.reader.ReadInt32());
        }

        public virtual long KB()
        {
            return ByteOrder.FromBigEndianInt64(this.reader.ReadInt64());
        }

        public virtual sbyte LB()
        {
            return this.reader.ReadSByte();
        }

        public virtual string MB()
        {
            return this.reader.ReadString();
        }

        public virtual ushort NB()
        {
            return ByteOrder.FromBigEndianUInt16(this.reader.ReadUInt16());
        }

        public virtual uint OB()
        {
            return ByteOrder.FromBigEndianUInt32(this.reader.ReadUInt32());
        }

        public virtual ulong PB()
        {
            return ByteOrder.FromBigEndianUInt64(this.reader.ReadUInt64());
        }

        public virtual Stream QB
        {
            get
            {
                return this.reader.BaseStream;
            }
        }

        private BinaryReader reader;
    }
}
