using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Threading;

using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Implements running a asynchronous command
    /// </summary>
    /// <remarks>Can also wrap a existing long running process</remarks>
    public partial class UTK : AsyncTask, ZFK, IAsyncTask, IDisposable
    {
        private int exitCode = -1;

        protected ProcessStartInfo rr;

        private Process runningProcess;
        private string output;
        private bool hasReadLineHandler = false;
        private string processName;

        private bool exited;
        private bool redirected;

        private Thread outputThread;
        private Thread errorThread;

        private StringBuilder errorBuilder;
        private StringBuilder outputBuilder;

        protected VTK rz;

        private AsyncTaskReadLineEventHandler readLineHandler;

        /// <summary>
        /// event raised for progress lines
        /// </summary>
        public event AsyncTaskReadLineEventHandler WD
        {
            add
            {
                readLineHandler = (AsyncTaskReadLineEventHandler)Delegate.Combine(readLineHandler, value);
                hasReadLineHandler = readLineHandler != null;
            }
            remove
            {
                readLineHandler = (AsyncTaskReadLineEventHandler)Delegate.Remove(readLineHandler, value);
            }
        }

        /// <summary>
        /// Constructs a task that runs the process and waits for it to exit
        /// </summary>
        public UTK(ProcessStartInfo I, SyncCompletedHandler Z, object AB)
            : this(I, VTK.AB, Z, AB)
        {
        }

        /// <summary>
        /// Constructs a task that runs the process
        /// </summary>
        public UTK(ProcessStartInfo I, VTK Z, SyncCompletedHandler AB, object BB)
            : base(AB, BB)
        {
            rr = I;
            rz = Z;
        }

        /// <summary>
        ///Constructors the candidate to wrap a external process.
        ///Not very useful as the instance is only capable of providing the name of the process and killing it, if it still exists.             
        ///It is not capable of obtaining process statistics.
        /// </summary>
        public UTK(Process I, VTK Z, SyncCompletedHandler AB, object BB)
            : base(AB, BB)
        {
            rr = I.StartInfo;
            runningProcess = I;
            rz = Z;
        }

        /// <summary>
        /// Gets the exist code of the process
        /// </summary>
        public int ExitCode
        {
            get
            {
                return exitCode;
            }
        }

        protected override void Z(bool I)
        {
            CloseReaders();
            base.Z(I);
        }

        public override void Cancel()
        {
            CloseReaders();
            base.Cancel();
            Kill(true);
        }

        private bool RedirectOutput()
        {
            bool x;

            x = false;
            if (string.IsNullOrEmpty(rr.Verb))
            {
                rr.UseShellExecute = false;
                rr.RedirectStandardOutput = true;
                rr.RedirectStandardError = true;
                x = true;
            }

            return x;
        }

        /// <summary>
        /// Kills the process
        /// </summary>
        /// <remarks>Also kills process if a wrapper instance</remarks>
        public void Kill(bool I)
        {
            Process process;

            process = runningProcess;
            if (process != null)
            {
                if (I)
                {
                    if (!exited)
                    {
                        try
                        {
                            process.Kill();
                        }
                        catch (InvalidOperationException)
                        {
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(string.Format(KVK.I(17153), processName) + ex.Message);
                        }
                    }
                }

                process.Dispose();
            }
        }

        /// <summary>
        /// Waits until the process raises the exit event
        /// </summary>
        public bool WaitForExitEvent(int I)
        {
            Sleep(500);
            return true;
        }

        /// <summary>
        /// Synchronous wait
        /// </summary>
        public bool WaitForExit(int I)
        {
            return runningProcess.WaitForExit(I);
        }

        /// <summary>
        /// Starts the process
        /// </summary>
        protected virtual Process IB(ProcessStartInfo I)
        {
            return Process.Start(I);
        }

        /// <summary>
        /// Event to allow started progress to be manipulate, for example keyboard input
        /// </summary>
        protected virtual void VC()
        {
        }

        /// <summary>
        /// Releases the output readers
        /// </summary>
        /// <remarks>Failures are logged and ignored</remarks>
        private void CloseReaders()
        {
            if (redirected)
            {
                try
                {
                    CloseErrorReader();
                }
                catch (Exception ex)
                {
                    Tracer.TraceException(ex);
                }

                try
                {
                    CloseOutputReader();
                }
                catch (Exception ex)
                {
                    Tracer.TraceException(ex);
                }
            }
        }

        /// <summary>
        /// Closes the reader of the process's error output
        /// </summary>
        private void CloseErrorReader()
        {
            runningProcess.StandardError.Close();
        }

        /// <summary>
        /// Closes the reader of the process's standard output
        /// </summary>
        private void CloseOutputReader()
        {
            runningProcess.StandardOutput.Close();
        }

        /// <summary>
        /// Creates a thread to start a new thread to read the output of the process in a non blocking way
        /// </summary>
        private void StartOutputReader()
        {
            Thread thread;

            thread = new Thread(ReadOutput);
            thread.IsBackground = true;
            outputThread = thread;

            thread.Start();
        }

        private void StartErrorReader()
        {
            Thread thread;

            thread = new Thread(ReadError);
            thread.IsBackground = true;
            errorThread = thread;

            thread.Start();
        }

        private void JoinReaders()
        {
            Thread thread;

            thread = outputThread;
            if (thread != null)
            {
                outputThread = null;
                if (!thread.Join(1000))
                {
                    CloseOutputReader();
                }
            }

            thread = errorThread;
            if (thread != null)
            {
                errorThread = null;
                if (!thread.Join(1000))
                {
                    CloseErrorReader();
                }
            }
        }

        private void ReadOutput()
        {
            string line;

            try
            {
                StreamReader streamReader;

                streamReader = runningProcess.StandardOutput;

                while (AE)
                {
                    if (streamReader.BaseStream.CanRead && (line = streamReader.ReadLine()) != null)
                    {
                        outputBuilder.AppendLine(line);

                        RaiseReadLine(line);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                Tracer.TraceException(ex);
            }
        }

        private void ReadError()
        {
            string line;

            try
            {
                StreamReader streamReader;

                streamReader = runningProcess.StandardError;

                while (AE)
                {
                    if (streamReader.BaseStream.CanRead && (line = streamReader.ReadLine()) != null)
                    {
                        errorBuilder.AppendLine(line);

                        RaiseReadLine(line);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                Tracer.TraceException(ex);
            }
        }

        /// <summary>
        /// Starts the process and processes events depending on the synchronous method
        /// </summary>
        protected override bool OnWork(object I)
        {
            Process process;

            if (runningProcess == null)
            {
                // Initial starting state - 	start the process
                errorBuilder = new StringBuilder();
                outputBuilder = new StringBuilder();

                redirected = RedirectOutput();
                processName = Path.GetFileName(rr.FileName);

                process = IB(rr);
                runningProcess = process;

                if (redirected)
                {
                    StartOutputReader();
                    StartErrorReader();
                }

                VC();
            }

            switch (rz)
            {
                case VTK.AB:
                    runningProcess.EnableRaisingEvents = true;

                    // Blocking wait for exit event
                    bool flag;

					do
					{
						if (IsCancelled)
							break;

						if (IsCompleted)
							break;

                        exited = flag = runningProcess.WaitForExit(100);
					}
					while(!flag);

                    break;
                case VTK.Z:
                    // Asynchronous issuance of event
                    Sleep(500);
                    break;
            }

            // Exits
            if (exited)
            {
                // Normal exit
                if (!IsCancelled && !IsCompleted)
                {
                    switch (rz)
                    {
                        case VTK.AB:
                            JoinReaders();
                            break;
                    }
                }

                exitCode = errorCode = runningProcess.ExitCode;

                IsSucceeded = IsSucceeded && exitCode == 0;
                if (!IsSucceeded)
                {
                    error = new Win32Exception(errorCode);

                    RC = errorCode;
                    ErrorText = error.Message;
                }
            }
            else
            {
                // Incomplete exit
                if (IsCancelled)
                {
                    // Cancelled
                    IsSucceeded = false;

                    Kill(true);
                }
            }

            //  Post processing
            if (redirected)
            {
                errorText = errorBuilder.ToString();
                output = outputBuilder.ToString();
            }

            CloseReaders();

            Kill(false);

            return IsSucceeded;
        }

        /// <summary>
        /// Protected event raiser of sync complete event, allowing change from subclasses.
        /// </summary>
        protected override void HB(SyncCompletedEventArgs I)
        {
            base.HB(I);

            // Need to run here as we are not
            // processing.
            if (redirected)
            {
                errorText = errorBuilder.ToString();
                output = outputBuilder.ToString();
            }
        }

        private void RaiseReadLine(string I)
        {
            AsyncTaskReadLineEventArgs eventArgs;

            if (!string.IsNullOrEmpty(I))
            {
                eventArgs = new AsyncTaskReadLineEventArgs(this, null, false, AsyncState, I);

                EB(eventArgs);
            }
        }

        /// <summary>
        /// Fires the read line event
        /// </summary>
        protected virtual void EB(AsyncTaskReadLineEventArgs I)
        {
            AsyncTaskReadLineEventHandler readLine;

            readLine = this.readLineHandler;
            if (readLine != null)
            {
                readLine(this, I);
            }
        }

        /// <summary>
        /// Standard output of the process
        /// </summary>
        public override object DB
        {
            get
            {
                return output;
            }
        }

        /// <summary>
        /// Whether a read line handler is attached
        /// </summary>
        public bool HasReadLineHandler
        {
            get
            {
                return hasReadLineHandler;
            }
        }
    }
}
