namespace Syromex.Library
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using ZALRELIN.Common;
	
	/// <include path='Docs/doc[@for="FileTracer"]/ClassSummary/*' file='..\CodeDoc\Doc.xml'/>
	public class FileTracer
	{		
		// Protected Member Variables ///////////////////////////////////////
		
		/// <include path='Docs/doc[@for="FileTracer.level"]/Field/*' file='..\CodeDoc\Doc.xml'/>
		private LogLevel level;
		/// <include path='Docs/doc[@for="FileTracer.fileName"]/Field/*' file='..\CodeDoc\Doc.xml'/>
		private string fileName;
		/// <include path='Docs/doc[@for="FileTracer.syncRoot"]/Field/*' file='..\CodeDoc\Doc.xml'/>
		private object syncRoot;
		

		// Constructor(s) ///////////////////////////////////////////////////

		/// <include path='Docs/doc[@for="FileTracer.FileTracer(LogLevel, String)"]/Constructor/*'       file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="FileTracer.FileTracer(LogLevel, String)"]/param[@name="level"]/*'   file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="FileTracer.FileTracer(LogLevel, String)"]/param[@name="fileName"]/*' file='..\CodeDoc\Doc.xml'/>
		public FileTracer(LogLevel level, string fileName) {
			this.level = LogLevel.All;
			this.fileName = string.Empty;
			syncRoot = new object();
			if (string.IsNullOrEmpty(fileName)) {
				this.level = LogLevel.None;
			} else {
				this.level = level;
				this.FileName = fileName;
			}
		}

		// Public Interface /////////////////////////////////////////////////
		
		public void TraceMessages(LogLevel level, string[] messages) {
			foreach(string message in messages) {
				this.TraceMessage(level, message);
			}
		}
		
		/// <include path='Docs/doc[@for="FileTracer.TraceException(Exception, String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:TraceMessage(LogLevel,String)"/>
		/// <seealso cref="m:TraceMessage(LogLevel,String,Object[])"/>
		/// <seealso cref="m:TraceException(Exception)"/>
		public void TraceException(Exception exception, string message) {
			TraceMessage(LogLevel.Error, string.Format(StringTable.Get(9453), message, exception.ToString()));
		}
		
		/// <include path='Docs/doc[@for="FileTracer.TraceException(Exception)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:TraceMessage(LogLevel,String)"/>
		/// <seealso cref="m:TraceMessage(LogLevel,String,Object[])"/>
		/// <seealso cref="m:TraceException(Exception,String)"/>
		public void TraceException(Exception exception) {
			TraceMessage(LogLevel.Error, exception.ToString());
		}
		
		/// <include path='Docs/doc[@for="FileTracer.TraceMessage(LogLevel, String, Object&lbrack;&rbrack;)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:TraceMessage(LogLevel,String)"/>
		/// <seealso cref="m:TraceException(Exception)"/>
		/// <seealso cref="m:TraceException(Exception,String)"/>
		public void TraceMessage(LogLevel level, string format, params object[] args) {
			TraceMessage(level, string.Format(format, args));
		}
		
		/// <include path='Docs/doc[@for="FileTracer.TraceMessage(LogLevel, String)"]/Method/*'      file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="FileTracer.TraceMessage(LogLevel, String)/param[@name="I"]"]/*'  file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="FileTracer.TraceMessage(LogLevel, String)/param[@name="Z"]"]/*'  file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:TraceMessage(LogLevel,String,Object[])"/>
		/// <seealso cref="m:TraceException(Exception)"/>
		/// <seealso cref="m:TraceException(Exception,String)"/>
		public void TraceMessage(LogLevel level, string message) {
			if ((this.level & level) == 0) {
				return;
			}
			object lockObject = syncRoot;
			System.Threading.Monitor.Enter(lockObject);
			try {
				try {
					FileStream stream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.Read);
					StreamWriter writer = new StreamWriter(stream);
					writer.WriteLine(string.Format(StringTable.Get(9472), DateTime.Now.ToString(), level.ToString(), message));
					writer.Flush();
					writer.Close();
					stream.Close();
				} catch (Exception ex) {
					Trace.WriteLine(string.Format(StringTable.Get(9503), ex.Message));
				}
			} finally {
				System.Threading.Monitor.Exit(lockObject);
			}
		}

		private string GetLogFileName(string path) {
			string name = Path.GetFileNameWithoutExtension(path);
			string directory = Path.GetDirectoryName(path);
			string result = Path.Combine(directory, string.Format(StringTable.Get(9582), name, DateTime.Now.ToString(StringTable.Get(9605))));
			try {
				string folder = Path.GetDirectoryName(path);
				if (!Directory.Exists(folder)) {
					Directory.CreateDirectory(folder);
				}
				object lockObject = syncRoot;
				System.Threading.Monitor.Enter(lockObject);
				try {
					int index = 0;
					while (File.Exists(result) && index < 10) {
						result = Path.Combine(directory, string.Format(StringTable.Get(9652), name, DateTime.Now.ToString(StringTable.Get(9605)), index++));
					}
					return result;
				} finally {
					System.Threading.Monitor.Exit(lockObject);
				}
			} catch (Exception ex) {
				Trace.WriteLine(string.Format(StringTable.Get(9681), ex.Message));
			}
			return result;
		}

		public LogLevel TraceLevel {
			get {
				return level;
			}
			set {
				level = value;
			}
		}

		public string FileName {
			get {
				return fileName;
			}
			private set {
				fileName = GetLogFileName(value);
			}
		}
	}
}
