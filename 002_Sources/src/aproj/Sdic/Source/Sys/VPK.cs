namespace A
{
	using System;
	using System.Diagnostics;
	
	/// <include path='Docs/doc[@for="VPK"]/ClassSummary/*' file='..\CodeDoc\Doc.xml'/>
	public static class Tracer
	{
		private static UPK traceLevel;
		
		/// <include path='Docs/doc[@for="VPK.Static()"]/Constructor/*' file='..\CodeDoc\Doc.xml'/>
		static Tracer() {
			traceLevel = UPK.ErrorTrace;
		}
		
		/// <include path='Docs/doc[@for="VPK.Flush()"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void Flush() {
			Trace.Flush();
		}
		
		/// <include path='Docs/doc[@for="VPK.TraceMessage(String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void TraceMessage(string message) {
			if (IsTraceLevel(UPK.Error)) {
				Trace.WriteLine(message);
			}
		}
		
		/// <include path='Docs/doc[@for="VPK.TraceMessage(String, TraceLevels)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void TraceMessage(string message, UPK level) {
			if (IsTraceLevel(level)) {
				Trace.WriteLine(message);
			}
		}

		/// <include path='Docs/doc[@for="VPK.TraceMessage(TraceLevels, String, Object&lbrack;&rbrack;)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static void TraceMessage(UPK level, string format, params object[] args) {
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
			if ((Tracer.TraceLevel & UPK.Error) == UPK.Error) {
				if (!string.IsNullOrEmpty(message)) {
					Trace.WriteLine(message);
				}
				while (exception != null) {
					Trace.WriteLine(exception.ToString());
					exception = exception.InnerException;
					if (exception != null) {
						Tracer.TraceMessage(KVK.I(9782), UPK.ErrorTrace);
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

		public static void Write(string message, UPK level) {
			if (Tracer.IsTraceLevel(level)) {
				Trace.Write(message);
			}
		}
		/// <include path='Docs/doc[@for="VPK.IsTraceLevel(TraceLevels)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static bool IsTraceLevel(UPK level) {
			return !((traceLevel & level) == 0);
		}
		
		/// <include path='Docs/doc[@for="VPK.TraceLevel"]/Property/*' file='..\CodeDoc\Doc.xml'/>
		public static UPK TraceLevel {
			get {
				return traceLevel;
			}
			set {
				traceLevel = value;
			}
		}
	}
}
