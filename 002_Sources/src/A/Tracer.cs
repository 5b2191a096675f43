namespace A
{
	using System;
	using System.Diagnostics;
	using ZALRELIN.Common;
	
	/// <include path='Docs/doc[@for="VPK"]/ClassSummary/*' file='..\CodeDoc\Doc.xml'/>
	public static class Tracer
	{
		private static LogLevel traceLevel;
		
		/// <include path='Docs/doc[@for="VPK.Static()"]/Constructor/*' file='..\CodeDoc\Doc.xml'/>
		static Tracer() {
			traceLevel = LogLevel.ErrorTrace;
		}
		
		/// <include path='Docs/doc[@for="VPK.Flush()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void Flush() {
			Trace.Flush();
		}
		
		/// <include path='Docs/doc[@for="VPK.TraceMessage(String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void TraceMessage(string message) {
			if (IsTraceLevel(LogLevel.Error)) {
				Trace.WriteLine(message);
			}
		}
		
		/// <include path='Docs/doc[@for="VPK.TraceMessage(String, TraceLevels)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void TraceMessage(string message, LogLevel level) {
			if (IsTraceLevel(level)) {
				Trace.WriteLine(message);
			}
		}

		/// <include path='Docs/doc[@for="VPK.TraceMessage(TraceLevels, String, Object&lbrack;&rbrack;)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void TraceMessage(LogLevel level, string format, params object[] args) {
			if (IsTraceLevel(level)) {
				Trace.WriteLine(string.Format(format, args));
			}
		}

		/// <include path='Docs/doc[@for="VPK.TraceException(String, Exception)"]/Method/*'      file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="VPK.TraceException(String, Exception)/param[@name="I"]"]/*'  file='..\CodeDoc\Doc.xml'/>
		/// <include path='Docs/doc[@for="VPK.TraceException(String, Exception)/param[@name="Z"]"]/*'       file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:TraceMessage(String)"/>
		/// <seealso cref="m:TraceMessage(TraceLevels,String)"/>
		/// <seealso cref="m:TraceMessage(TraceLevels,String,Object[])"/>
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
		
		/// <include path='Docs/doc[@for="VPK.TraceException(String, Exception)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:TraceMessage(String)"/>
		/// <seealso cref="m:TraceMessage(TraceLevels,String)"/>
		/// <seealso cref="m:TraceMessage(TraceLevels,String,Object[])"/>
		/// <seealso cref="m:TraceException(Exception)"/>
		public static void TraceError(string message, Exception exception) {
			Tracer.TraceException(message, exception);
		}
		
		/// <include path='Docs/doc[@for="VPK.TraceException(Exception)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:TraceMessage(String)"/>
		/// <seealso cref="m:TraceMessage(TraceLevels,String)"/>
		/// <seealso cref="m:TraceMessage(TraceLevels,String,Object[])"/>
		/// <seealso cref="m:TraceException(Exception)"/>
		public static void TraceException(Exception exception) {
			Tracer.TraceException(string.Empty, exception);
		}

		public static void Write(string message, LogLevel level) {
			if (Tracer.IsTraceLevel(level)) {
				Trace.Write(message);
			}
		}
		/// <include path='Docs/doc[@for="VPK.IsTraceLevel(TraceLevels)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static bool IsTraceLevel(LogLevel level) {
			return !((traceLevel & level) == 0);
		}
		
		/// <include path='Docs/doc[@for="VPK.TraceLevel"]/Property/*' file='..\CodeDoc\Doc.xml'/>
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
