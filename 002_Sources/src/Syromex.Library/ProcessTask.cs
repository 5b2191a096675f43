using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Threading;

using ZALRELIN.Device;

namespace Syromex.Library
{
    /// <summary>
    /// Implements running a asynchronous command
    /// </summary>
    /// <remarks>Can also wrap a existing long running process</remarks>
    public partial class ProcessTask : AsyncTask, IProcessTask, IAsyncTask, IDisposable
    {
        private int exitCode = -1;

        protected ProcessStartInfo startInfo;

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

        protected ProcessWaitMode waitMode;

        private AsyncTaskReadLineEventHandler readLineHandler;

        /// <summary>
        /// event raised for progress lines
        /// </summary>
        public event AsyncTaskReadLineEventHandler ReadLine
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
        public ProcessTask(ProcessStartInfo startInfo, SyncCompletedHandler completed, object userState)
            : this(startInfo, ProcessWaitMode.WaitForExit, completed, userState)
        {
        }

        /// <summary>
        /// Constructs a task that runs the process
        /// </summary>
        public ProcessTask(ProcessStartInfo startInfo, ProcessWaitMode waitMode, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.startInfo = startInfo;
            this.waitMode = waitMode;
        }

        /// <summary>
        ///Constructors the candidate to wrap a external process.
        ///Not very useful as the instance is only capable of providing the name of the process and killing it, if it still exists.             
        ///It is not capable of obtaining process statistics.
        /// </summary>
        public ProcessTask(Process process, ProcessWaitMode waitMode, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            startInfo = process.StartInfo;
            runningProcess = process;
            this.waitMode = waitMode;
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

        protected override void Dispose(bool disposing)
        {
            CloseReaders();
            base.Dispose(disposing);
        }

        public override void Cancel()
        {
            CloseReaders();
            base.Cancel();
            Kill(true);
        }

        private bool RedirectOutput()
        {
            bool redirect;

            redirect = false;
            if (string.IsNullOrEmpty(startInfo.Verb))
            {
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                redirect = true;
            }

            return redirect;
        }

        /// <summary>
        /// Kills the process
        /// </summary>
        /// <remarks>Also kills process if a wrapper instance</remarks>
        public void Kill(bool kill)
        {
            Process process;

            process = runningProcess;
            if (process != null)
            {
                if (kill)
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
                            Trace.WriteLine(string.Format(StringTable.Get(17153), processName) + ex.Message);
                        }
                    }
                }

                process.Dispose();
            }
        }

        /// <summary>
        /// Waits until the process raises the exit event
        /// </summary>
        public bool WaitForExitEvent(int ms)
        {
            Sleep(500);
            return true;
        }

        /// <summary>
        /// Synchronous wait
        /// </summary>
        public bool WaitForExit(int ms)
        {
            return runningProcess.WaitForExit(ms);
        }

        /// <summary>
        /// Starts the process
        /// </summary>
        protected virtual Process StartProcess(ProcessStartInfo startInfo)
        {
            return Process.Start(startInfo);
        }

        /// <summary>
        /// Event to allow started progress to be manipulate, for example keyboard input
        /// </summary>
        protected virtual void OnProcessStarted()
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

                while (IsAlive)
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

                while (IsAlive)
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
        protected override bool OnWork(object state)
        {
            Process process;

            if (runningProcess == null)
            {
                // Initial starting state - 	start the process
                errorBuilder = new StringBuilder();
                outputBuilder = new StringBuilder();

                redirected = RedirectOutput();
                processName = Path.GetFileName(startInfo.FileName);

                process = StartProcess(startInfo);
                runningProcess = process;

                if (redirected)
                {
                    StartOutputReader();
                    StartErrorReader();
                }

                OnProcessStarted();
            }

            switch (waitMode)
            {
                case ProcessWaitMode.WaitForExit:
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
                case ProcessWaitMode.NoWait:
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
                    switch (waitMode)
                    {
                        case ProcessWaitMode.WaitForExit:
                            JoinReaders();
                            break;
                    }
                }

                exitCode = errorCode = runningProcess.ExitCode;

                IsSucceeded = IsSucceeded && exitCode == 0;
                if (!IsSucceeded)
                {
                    error = new Win32Exception(errorCode);

                    ErrorCode = errorCode;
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
        protected override void OnCompleted(SyncCompletedEventArgs e)
        {
            base.OnCompleted(e);

            // Need to run here as we are not
            // processing.
            if (redirected)
            {
                errorText = errorBuilder.ToString();
                output = outputBuilder.ToString();
            }
        }

        private void RaiseReadLine(string line)
        {
            AsyncTaskReadLineEventArgs eventArgs;

            if (!string.IsNullOrEmpty(line))
            {
                eventArgs = new AsyncTaskReadLineEventArgs(this, null, false, AsyncState, line);

                OnReadLine(eventArgs);
            }
        }

        /// <summary>
        /// Fires the read line event
        /// </summary>
        protected virtual void OnReadLine(AsyncTaskReadLineEventArgs e)
        {
            AsyncTaskReadLineEventHandler readLine;

            readLine = this.readLineHandler;
            if (readLine != null)
            {
                readLine(this, e);
            }
        }

        /// <summary>
        /// Standard output of the process
        /// </summary>
        public override object Result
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
