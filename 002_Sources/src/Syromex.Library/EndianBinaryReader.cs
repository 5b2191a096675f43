namespace Syromex.Library
{
	using System.IO;
	using System.Text;
	
	/// <include path='Docs/doc[@for="EndianBinaryReader"]/ClassSummary/*' file='..\CodeDoc\Doc.xml'/>
	public class EndianBinaryReader : System.IDisposable
	{
		// Protected Member Variables ///////////////////////////////////////
		
		/// <include path='Docs/doc[@for="EndianBinaryReader.reader"]/Field/*' file='..\CodeDoc\Doc.xml'/>
		private BinaryReader reader;
		
		/// <include path='Docs/doc[@for="EndianBinaryReader.EndianBinaryReader(Stream)"]/Constructor/*'      file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryReader.EndianBinaryReader(Stream)"]/param[@name="input"]/*' file='..\CodeDoc\Doc.xml'/>
		public EndianBinaryReader(Stream input) {
			reader = new BinaryReader(input);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.EndianBinaryReader(Stream, Encoding)"]/Constructor/*'      file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryReader.EndianBinaryReader(Stream, Encoding)"]/param[@name="input"]/*' file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryReader.EndianBinaryReader(Stream, Encoding)"]/param[@name="encoding"]/*' file='..\CodeDoc\Doc.xml'/>
		public EndianBinaryReader(Stream input, Encoding encoding) {
			reader = new BinaryReader(input, encoding);
	    }
	    
		// Public Interface ////////////////////////////////////////////////
		
		/// <include path='Docs/doc[@for="EndianBinaryReader.Dispose()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public void Dispose() {
	    	Dispose(true);
	    	System.GC.SuppressFinalize(this);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.Close()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Dispose"/>
		public virtual void Close() {
	    	reader.Close();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.Dispose(Boolean)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Dispose"/>
		protected virtual void Dispose(bool disposing) {
	    	reader.Close();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.PeekChar()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Read"/>
		public virtual int PeekChar() {
			return reader.PeekChar();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.Read()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryReader.Read()/returns"]/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Read"/>
		public virtual int Read() {
			return reader.Read();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.Read(Byte[], Int32, Int32)"]/Method/*'                          file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryReader.Read(Byte[], Int32, Int32)/param[@name="I"]"]/*'                file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryReader.Read(Byte[], Int32, Int32)/param[@name="Z"]"]/*'                file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryReader.Read(Byte[], Int32, Int32)/param[@name="AB"]"]/*'               file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryReader.Read(Byte[], Int32, Int32)/exception[@cref="T:ArgumentException"]"]/*'  file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Read"/>
		public virtual int Read(byte[] buffer, int index, int count) {
			return reader.Read(buffer, index, count);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.Read(Char[], Int32, Int32)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Read"/>
		public virtual int Read(char[] buffer, int index, int count) {
			return reader.Read(buffer, index, count);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadBoolean()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Read"/>
		public virtual bool ReadBoolean() {
			return reader.ReadBoolean();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadByte()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:ReadBytes"/>
		public virtual byte ReadByte() {
			return reader.ReadByte();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadBytes(Int32)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:ReadByte"/>
	    /// <exception cref="T:System.ArgumentOutOfRangeException">如果 count 小于 0。</exception>
		public virtual byte[] ReadBytes(int count) {
			return reader.ReadBytes(count);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadChar()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:ReadChars"/>
		public virtual char ReadChar() {
			return reader.ReadChar();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadChars(Int32)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:ReadChar"/>
		public virtual char[] ReadChars(int count) {
			return reader.ReadChars(count);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadSingle()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual float ReadSingle() {
			byte[] buffer = reader.ReadBytes(System.Runtime.InteropServices.Marshal.SizeOf(typeof(float)));
			return System.BitConverter.ToSingle(buffer, 0);
	    }
	    
	    public virtual double ReadDouble() {
			byte[] buffer = reader.ReadBytes(System.Runtime.InteropServices.Marshal.SizeOf(typeof(double)));
			return System.BitConverter.ToDouble(buffer, 0);
	    }
	    
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadInt16()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual short ReadInt16() {
			short s = reader.ReadInt16();
			return ByteOrder.ToLittleEndianInt16(s);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadInt32()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:ReadUInt32"/>
		public virtual int ReadInt32() {
			int i = reader.ReadInt32();
			return ByteOrder.ToLittleEndianInt32(i);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadInt64()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:ReadUInt64"/>
		public virtual long ReadInt64() {
			long l = reader.ReadInt64();
			return ByteOrder.ToLittleEndianInt64(l);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadSByte()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:ReadByte"/>
		public virtual sbyte ReadSByte() {
			return reader.ReadSByte();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadString()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual string ReadString() {
			return reader.ReadString();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadUInt16()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:ReadInt16"/>
		public virtual ushort ReadUInt16() {
			return ByteOrder.ToLittleEndianUInt16(reader.ReadUInt16());
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadUInt32()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:ReadInt32"/>
		public virtual uint ReadUInt32() {
			return ByteOrder.ToLittleEndianUInt32(reader.ReadUInt32());
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.ReadUInt64()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:ReadInt64"/>
		public virtual ulong ReadUInt64() {
			return ByteOrder.ToLittleEndianUInt64(reader.ReadUInt64());
	    }
	    
	    // Public Properties ///////////////////////////////////////////////
	    
	    /// <include path='Docs/doc[@for="EndianBinaryReader.BaseStream"]/Property/*' file='..\CodeDoc\Doc.xml'/>
		public virtual Stream BaseStream {
	    	get {
	    		return reader.BaseStream;
	    	}
	    }
	}
}
