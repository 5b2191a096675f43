namespace Syromex.Library
{
	using System;
	using System.Diagnostics;
	using ZALRELIN.Common;
	
	/// <include path='Docs/doc[@for="Tracer"]/ClassSummary/*' file='..\CodeDoc\Doc.xml'/>
	public static class Tracer
	{
		private static LogLevel traceLevel;
		
		/// <include path='Docs/doc[@for="Tracer.Static()"]/Constructor/*' file='..\CodeDoc\Doc.xml'/>
		static Tracer() {
			traceLevel = LogLevel.ErrorTrace;
		}
		
		/// <include path='Docs/doc[@for="Tracer.Flush()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void Flush() {
			Trace.Flush();
		}
		
		/// <include path='Docs/doc[@for="Tracer.TraceMessage(String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void TraceMessage(string message) {
			if (IsTraceLevel(LogLevel.Error)) {
				Trace.WriteLine(message);
			}
		}
		
		/// <include path='Docs/doc[@for="Tracer.TraceMessage(String, LogLevel)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void TraceMessage(string message, LogLevel level) {
			if (IsTraceLevel(level)) {
				Trace.WriteLine(message);
			}
		}

		/// <include path='Docs/doc[@for="Tracer.TraceMessage(LogLevel, String, Object&lbrack;&rbrack;)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void TraceMessage(LogLevel level, string format, params object[] args) {
			if (IsTraceLevel(level)) {
				Trace.WriteLine(string.Format(format, args));
			}
		}

		/// <include path='Docs/doc[@for="Tracer.TraceException(String, Exception)"]/Method/*'      file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="Tracer.TraceException(String, Exception)/param[@name="I"]"]/*'  file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="Tracer.TraceException(String, Exception)/param[@name="Z"]"]/*'       file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:TraceMessage(String)"/>
		/// <seealso cref="m:TraceMessage(LogLevel,String)"/>
		/// <seealso cref="m:TraceMessage(LogLevel,String,Object[])"/>
		/// <seealso cref="m:TraceException(Exception)"/>
		public static void TraceException(string message, Exception exception) {
			if ((Tracer.TraceLevel & LogLevel.Error) == LogLevel.Error) {
				if (!string.IsNullOrEmpty(message)) {
					Trace.WriteLine(message);
				}
				while (exception != null) {
					Trace.WriteLine(exception.ToString());
					exception = exception.InnerException;
					if (exception != null) {
						Tracer.TraceMessage(StringTable.Get(9782), LogLevel.ErrorTrace);
					}
				}
				Tracer.Flush();
			}
		}
		
		/// <include path='Docs/doc[@for="Tracer.TraceException(String, Exception)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:TraceMessage(String)"/>
		/// <seealso cref="m:TraceMessage(LogLevel,String)"/>
		/// <seealso cref="m:TraceMessage(LogLevel,String,Object[])"/>
		/// <seealso cref="m:TraceException(Exception)"/>
		public static void TraceError(string message, Exception exception) {
			Tracer.TraceException(message, exception);
		}
		
		/// <include path='Docs/doc[@for="Tracer.TraceException(Exception)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:TraceMessage(String)"/>
		/// <seealso cref="m:TraceMessage(LogLevel,String)"/>
		/// <seealso cref="m:TraceMessage(LogLevel,String,Object[])"/>
		/// <seealso cref="m:TraceException(Exception)"/>
		public static void TraceException(Exception exception) {
			Tracer.TraceException(string.Empty, exception);
		}

		public static void Write(string message, LogLevel level) {
			if (Tracer.IsTraceLevel(level)) {
				Trace.Write(message);
			}
		}
		/// <include path='Docs/doc[@for="Tracer.IsTraceLevel(LogLevel)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static bool IsTraceLevel(LogLevel level) {
			return !((traceLevel & level) == 0);
		}
		
		/// <include path='Docs/doc[@for="Tracer.TraceLevel"]/Property/*' file='..\CodeDoc\Doc.xml'/>
		public static LogLevel TraceLevel {
			get {
				return traceLevel;
			}
			set {
				traceLevel = value;
			}
		}
	}
}
