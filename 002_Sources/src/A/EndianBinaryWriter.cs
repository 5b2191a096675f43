namespace A
{
	using System.IO;
	using System.Text;
	
	/// <include path='Docs/doc[@for="LPK"]/ClassSummary/*' file='..\CodeDoc\Doc.xml'/>
	public class EndianBinaryWriter : System.IDisposable
	{	
		// Protected Member Variables ///////////////////////////////////////
		
		/// <include path='Docs/doc[@for="LPK.ja"]/Field/*' file='..\CodeDoc\Doc.xml'/>
		private BinaryWriter writer;
		
		/// <include path='Docs/doc[@for="LPK.LPK(Stream)"]/Constructor/*'      file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="LPK.LPK(Stream)"]/param[@name="I"]/*' file='..\CodeDoc\Doc.xml'/>
		public EndianBinaryWriter(Stream output) {
			writer = new BinaryWriter(output);
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.LPK(Stream, Encoding)"]/Constructor/*'      file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="LPK.LPK(Stream, Encoding)"]/param[@name="I"]/*' file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="LPK.LPK(Stream, Encoding)"]/param[@name="Z"]/*' file='..\CodeDoc\Doc.xml'/>
		public EndianBinaryWriter(Stream output, Encoding encoding) {
			writer = new BinaryWriter(output, encoding);
	    }
	    
	    
		// Public Interface /////////////////////////////////////////////////
		
		/// <include path='Docs/doc[@for="LPK.Dispose()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public void Dispose() {
	    	Dispose(true);
	    	System.GC.SuppressFinalize(this);
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Close()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Dispose"/>
		public virtual void Close() {
	    	writer.Close();
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Dispose(Boolean)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Dispose"/>
		protected virtual void Dispose(bool disposing) {
	    	writer.Close();
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Flush()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Flush() {
	    	writer.Flush();
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Seek(Int32, SeekOrigin)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual long Seek(int offset, System.IO.SeekOrigin origin) {
	    	return writer.Seek(offset, origin);
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Boolean)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(bool value) {
	    	writer.Write(value);
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Byte)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(byte value) {
	    	writer.Write(value);
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Byte[])"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(byte[] buffer) {
	    	writer.Write(buffer);
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Char[])"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(char[] chars) {
	    	writer.Write(chars);
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(SByte)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(sbyte value) {
	    	writer.Write(value);
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Char)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(char value) {
	    	writer.Write(value);
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Single)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(float value) {
	    	writer.Write(ByteOrder.FromLittleEndianSingle(value));
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Double)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(double value) {
	    	writer.Write(ByteOrder.FromLittleEndianDouble(value));
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Int16)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(short value) {
	    	writer.Write(ByteOrder.FromLittleEndianInt16(value));
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Int32)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(int value) {
	    	writer.Write(ByteOrder.FromLittleEndianInt32(value));
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Int64)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(long value) {
	    	writer.Write(ByteOrder.FromLittleEndianInt64(value));
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(string value) {
	    	writer.Write(value);
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(UInt16)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(ushort value) {
	    	writer.Write(ByteOrder.FromLittleEndianUInt16(value));
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(UInt32)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(uint value) {
	    	writer.Write(ByteOrder.FromLittleEndianUInt32(value));
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(UInt64)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(ulong value) {
	    	writer.Write(ByteOrder.FromLittleEndianUInt64(value));
	    }
	    
	    /// <include path='Docs/doc[@for="LPK.Write(Byte[], Int32, Int32)"]/Method/*'       file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="LPK.Write(Byte[], Int32, Int32)/param[@name="I"]"]/*' file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="LPK.Write(Byte[], Int32, Int32)/param[@name="Z"]"]/*' file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="LPK.Write(Byte[], Int32, Int32)/param[@name="AB"]"]/*'      file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(byte[] buffer, int index, int count) {
	    	writer.Write(buffer, index, count);
	    }
	    
	    public virtual void Write(char[] chars, int index, int count) {
	    	writer.Write(chars, index, count);
	    }
	    
	    // Public Properties ///////////////////////////////////////////////
	    
	    /// <include path='Docs/doc[@for="LPK.BaseStream"]/Property/*' file='..\CodeDoc\Doc.xml'/>
		public virtual Stream BaseStream {
	    	get {
	    		return writer.BaseStream;
	    	}
	    }
	}
}
