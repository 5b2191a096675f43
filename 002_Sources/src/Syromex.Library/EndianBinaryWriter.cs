namespace Syromex.Library
{
	using System.IO;
	using System.Text;
	
	/// <include path='Docs/doc[@for="EndianBinaryWriter"]/ClassSummary/*' file='..\CodeDoc\Doc.xml'/>
	public class EndianBinaryWriter : System.IDisposable
	{	
		// Protected Member Variables ///////////////////////////////////////
		
		/// <include path='Docs/doc[@for="EndianBinaryWriter.writer"]/Field/*' file='..\CodeDoc\Doc.xml'/>
		private BinaryWriter writer;
		
		/// <include path='Docs/doc[@for="EndianBinaryWriter.EndianBinaryWriter(Stream)"]/Constructor/*'      file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryWriter.EndianBinaryWriter(Stream)"]/param[@name="output"]/*' file='..\CodeDoc\Doc.xml'/>
		public EndianBinaryWriter(Stream output) {
			writer = new BinaryWriter(output);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.EndianBinaryWriter(Stream, Encoding)"]/Constructor/*'      file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryWriter.EndianBinaryWriter(Stream, Encoding)"]/param[@name="output"]/*' file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryWriter.EndianBinaryWriter(Stream, Encoding)"]/param[@name="encoding"]/*' file='..\CodeDoc\Doc.xml'/>
		public EndianBinaryWriter(Stream output, Encoding encoding) {
			writer = new BinaryWriter(output, encoding);
	    }
	    
	    
		// Public Interface /////////////////////////////////////////////////
		
		/// <include path='Docs/doc[@for="EndianBinaryWriter.Dispose()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public void Dispose() {
	    	Dispose(true);
	    	System.GC.SuppressFinalize(this);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Close()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Dispose"/>
		public virtual void Close() {
	    	writer.Close();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Dispose(Boolean)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:Dispose"/>
		protected virtual void Dispose(bool disposing) {
	    	writer.Close();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Flush()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Flush() {
	    	writer.Flush();
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Seek(Int32, SeekOrigin)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual long Seek(int offset, System.IO.SeekOrigin origin) {
	    	return writer.Seek(offset, origin);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Boolean)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(bool value) {
	    	writer.Write(value);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Byte)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(byte value) {
	    	writer.Write(value);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Byte[])"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(byte[] buffer) {
	    	writer.Write(buffer);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Char[])"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(char[] chars) {
	    	writer.Write(chars);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(SByte)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(sbyte value) {
	    	writer.Write(value);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Char)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(char value) {
	    	writer.Write(value);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Single)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(float value) {
	    	writer.Write(ByteOrder.FromLittleEndianSingle(value));
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Double)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(double value) {
	    	writer.Write(ByteOrder.FromLittleEndianDouble(value));
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Int16)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(short value) {
	    	writer.Write(ByteOrder.FromLittleEndianInt16(value));
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Int32)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(int value) {
	    	writer.Write(ByteOrder.FromLittleEndianInt32(value));
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Int64)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(long value) {
	    	writer.Write(ByteOrder.FromLittleEndianInt64(value));
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(string value) {
	    	writer.Write(value);
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(UInt16)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(ushort value) {
	    	writer.Write(ByteOrder.FromLittleEndianUInt16(value));
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(UInt32)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(uint value) {
	    	writer.Write(ByteOrder.FromLittleEndianUInt32(value));
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(UInt64)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(ulong value) {
	    	writer.Write(ByteOrder.FromLittleEndianUInt64(value));
	    }
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Byte[], Int32, Int32)"]/Method/*'       file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Byte[], Int32, Int32)/param[@name="I"]"]/*' file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Byte[], Int32, Int32)/param[@name="Z"]"]/*' file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="EndianBinaryWriter.Write(Byte[], Int32, Int32)/param[@name="AB"]"]/*'      file='..\CodeDoc\Doc.xml'/>
		public virtual void Write(byte[] buffer, int index, int count) {
	    	writer.Write(buffer, index, count);
	    }
	    
	    public virtual void Write(char[] chars, int index, int count) {
	    	writer.Write(chars, index, count);
	    }
	    
	    // Public Properties ///////////////////////////////////////////////
	    
	    /// <include path='Docs/doc[@for="EndianBinaryWriter.BaseStream"]/Property/*' file='..\CodeDoc\Doc.xml'/>
		public virtual Stream BaseStream {
	    	get {
	    		return writer.BaseStream;
	    	}
	    }
	}
}
