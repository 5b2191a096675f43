/*
 * Runs the upload of one local file to an HTTP endpoint as an asynchronous task. OnWork calls
 * HttpUploadFile, which sends the file as one multipart/form-data POST in 4 KB blocks, raises
 * progress events, and returns the server's reply. An empty reply, or one containing errorInfo,
 * fails the run, with the reply appended to ErrorText. UploadFile is a second path that lets
 * WebClient post the file and waits for its completion callback. Both paths update the shared
 * counters behind the properties and progress events, and cancelling aborts the live request.
 */
using System;
using System.Net;
using System.Text;
using ZALRELIN.Common;
using ZALRELIN.Device;
using System.Threading;
using System.IO;
using System.Diagnostics;

namespace ZALRELIN.Tasks.Download
{
    public class UploadFileTask : AsyncTask
    {
        string cookie = string.Empty;
        string uploadUrl;
        string pageUrl;

        string downloadResponse;

        string filePath;
        long totalLength;
        DateTime uploadStartTime;
        TimeSpan elapseTime;
        /// <summary>
        /// Measured in bytes per millisecond over the span since the last progress report.
        /// </summary>
        double uploadSpeed = 0;
        long uploadedLength = 0;

        /// <summary>
        /// Set by the WebClient completion callback; UploadFile polls it to know when to stop
        /// waiting.
        /// </summary>
        bool uploadComplete = false;

        /// <summary>
        /// Minimum number of milliseconds between progress reports in HttpUploadFile.
        /// </summary>
        int reportProgressInterval = 200;
        double newPercent = 0.0;

        /// <summary>
        /// Kept so OnCanceling can abort the request or close the response from another thread.
        /// </summary>
        WebRequest uploadRequest;
        WebResponse uploadResponse;

        private const string HttpContentDisposition = "Content-Disposition";
        private const string ContentDispositionFileName = "filename=";

        string uploadResult;

        public UploadFileTask(string filePath, string uploadUrl, string pageUrl, object userState)
        {
            this.filePath = filePath;
            this.uploadUrl = uploadUrl;
            this.pageUrl = pageUrl;

            this.userState = userState;
        }

        /// <summary>
        /// Resets unconditionally, unlike Start, which resets only a completed task.
        /// </summary>
        public void Restart()
        {
            this.Reset();
            this.Start();
        }

        /// <summary>
        /// This run's duration is added to elapseTime, and uploadStartTime is cleared to MinValue
        /// so RemainingTime stops adding a live span. If HttpUploadFile throws, for example a
        /// WebException without a response, the exception propagates and the duration isn't added.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            uploadComplete = false;
            downloadResponse = string.Empty;

            uploadStartTime = DateTime.Now;

            uploadResult = this.HttpUploadFile(uploadUrl, filePath);

            if (uploadStartTime != DateTime.MinValue)
                { elapseTime += DateTime.Now - uploadStartTime; uploadStartTime = DateTime.MinValue; }

            // Failure is judged from the body only: a reply that is empty or contains the text
            // errorInfo counts as an error, whatever the HTTP status.
            if (string.IsNullOrEmpty(uploadResult) || uploadResult.Contains("errorInfo"))
            {
                if (!string.IsNullOrEmpty(uploadResult))
                {
                    if (this.ErrorText != null)
                        this.ErrorText += uploadResult;
                    else
                         this.ErrorText = uploadResult;
                }

                return false;
            }
            else
            {
                return true;
            }
        }

        //http post上传文件
        public string HttpUploadFile(string url, string path)
        {
            // 设置参数
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            // Storing the request lets OnCanceling abort it while this method is blocked writing
            // the body or waiting for the reply.
            this.uploadRequest = request;

            CookieContainer cookieContainer = new CookieContainer();

            request.CookieContainer = cookieContainer;
            request.AllowAutoRedirect = true;

            request.Method = "POST";

            //---分界线
            string boundary = DateTime.Now.Ticks.ToString("X");
            // The boundary is the current tick count in hex. The body is framed as the opening
            // boundary, the part header, the raw file bytes, and the closing boundary.
            request.ContentType = "multipart/form-data;charset=utf-8;boundary=" + boundary;
            byte[] beginBoundary = Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");

            //---结束边界
            byte[] endBoundary = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");

            // The part name is the text after the last backslash or slash, or the whole path when
            // neither is present. It serves as both the form field name and the filename.
            int filenameLastIndex = path.LastIndexOfAny(new[] { '\\', '/' });
            string fileName = path.Substring(filenameLastIndex + 1);
            // The file is opened once only to learn its length for Content-Length, then opened
            // again for sending.
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            long length = fileStream.Length;
            fileStream.Close();
            StringBuilder sb = new StringBuilder(string.Format("{0}:form-data;name=\"{1}\";filename=\"{2}\"\r\nContent-Type:application/octet-stream\r\n\r\n",
                  HttpContentDisposition,fileName, fileName));
            byte[] filePartHeaderBytes = Encoding.UTF8.GetBytes(sb.ToString());

            //---Content-Length，即整个Post body的长度
            long contentLength = beginBoundary.Length + filePartHeaderBytes.Length + length + endBoundary.Length;
            // With a boundary of n characters, the opening marker adds n+6 bytes and the closing
            // one n+8, on top of the part header and the file length.
            request.ContentLength = contentLength;

            //---Follow redirects
            request.AllowAutoRedirect = true;

            //---Timeout
            request.Timeout = 1000000;

            //---Not allow buff in mem, beacause upload data would be pushed out total buf in mem.
            request.KeepAlive = true;
            request.AllowWriteStreamBuffering = false;

            var sw = Stopwatch.StartNew();
            var lastTiming = sw.Elapsed;

            // 流内容缓存
            byte[] bufferBytes = new byte[4096];
            // size holds the last read count; total counts bytes since the last progress report
            // and is reset after each report.
            int size = 0;
            long total = 0;

            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // The properties and RemainingTime read these counters while the upload runs.
                this.totalLength = fs.Length;
                this.uploadedLength = 0;
                //---写入开始分界线、头、正文
                using (Stream postStream = request.GetRequestStream())
                {
                    postStream.Write(beginBoundary, 0, beginBoundary.Length);
                    postStream.Write(filePartHeaderBytes, 0, filePartHeaderBytes.Length);
                    //---写入文件
                    while (!this.IsCancelled && (size = fs.Read(bufferBytes, 0, 4096)) > 0)
                    {
                        // IsCancelled is checked before every read. An empty file never enters the
                        // loop, so no progress is reported for it.
                        postStream.Write(bufferBytes, 0, size);
                        total += size;
                        this.uploadedLength += size;

                        var timing = sw.Elapsed;
                        double ms = (timing - lastTiming).TotalMilliseconds;
                        this.newPercent = this.uploadedLength * 100.0 / totalLength;
                        // A report goes out at 100 percent, or once at least
                        // reportProgressInterval milliseconds have passed. Example: 512,000 bytes
                        // over 250 ms is 2,048 bytes/ms, or 2,000 KB/s. That is above 1,024, so it
                        // is logged as 1.95 MB/s.
                        if (this.newPercent == 100 || ms >= reportProgressInterval) { 
                            uploadSpeed = total / ms;

                            if (uploadSpeed * 1000 / 1024 > 1024)
                            Syromex.Library.Tracer.TraceMessage(string.Format("<UploadFileTask> File: {0}, Percent: {1}, Speed : {2} MB/S", fileName, this.newPercent.ToString(), Math.Round(uploadSpeed * 1000 / 1024 / 1024, 2).ToString()), LogLevel.Info);
                            else
                                Syromex.Library.Tracer.TraceMessage(string.Format("<UploadFileTask> File: {0}, Percent: {1}, Speed : {2} KB/S", fileName, this.newPercent.ToString(), Math.Round(uploadSpeed * 1000 / 1024, 2).ToString()), LogLevel.Info);

                            // Progress events from this path always carry a zero remaining time.
                            OnProgress(new TransferProgressChangedEventArgs(this.uploadedLength, this.totalLength, this.uploadSpeed, this.newPercent, this.ElapsedTime, System.TimeSpan.Zero, this));

                            lastTiming = sw.Elapsed;
                            total = 0;
                        }
                    }
                    postStream.Write(endBoundary, 0, endBoundary.Length);
                    lastTiming = sw.Elapsed;
                }
            }
           
            string cb = string.Empty;
            // 读取返回消息
            try
            {
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                this.uploadResponse = response;

                Stream stream = response.GetResponseStream();
                StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
                cb = streamReader.ReadToEnd();
                response.Close();
            }
            catch (WebException webEx)
            {
                // HTTP error statuses arrive as WebException. Their body is still read and
                // returned so OnWork can use it as the failure text. Without a response, as on a
                // timeout or abort, the exception is rethrown.
                WebResponse response = webEx.Response;
                if (response == null) throw;
                Stream stream = response.GetResponseStream();
                StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
                cb = streamReader.ReadToEnd();
                response.Close();
            }
           
            return cb;
        }

        /// <summary>
        /// Starts an asynchronous WebClient upload, then blocks the calling thread, calling
        /// Sleep(200) between checks, until the completion callback fires or the task is cancelled.
        /// Exceptions are traced and swallowed. The result is downloadResponse, which the
        /// completion callback fills.
        /// </summary>
        public string UploadFile()
        {

            try
            {
                string fileName = Path.GetFileName(filePath);

                WebClient wc = new WebClient();
                wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(Wc_DownloadProgressChanged);
                wc.UploadProgressChanged += new UploadProgressChangedEventHandler(Wc_UploadProgressChanged);

                wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(Wc_DownloadFileCompleted);
                wc.UploadFileCompleted += new UploadFileCompletedEventHandler(Wc_UploadFileCompleted);
                
                // The upload authenticates with the default credentials of the running process.
                wc.Credentials = CredentialCache.DefaultCredentials;

                wc.Headers.Add(HttpContentDisposition, string.Format("form-data;name=\"{0}\";filename=\"{1}\"", fileName, fileName));
                wc.Headers.Add("Content-Type", "application/octet-stream");
                wc.UploadFileAsync(new Uri(uploadUrl), "POST", filePath);

                while (!this.IsCancelled && !this.uploadComplete)
                {
                    Sleep(200);
                }

                Trace.WriteLine("<UploadFileTask> UploadFile result:" + downloadResponse);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<UploadFileTask> UploadFile Exception:" + ex.ToString());
            }

            return downloadResponse;
        }

        /// <summary>
        /// Reading e.Result throws when the upload failed or was cancelled. That is traced, and
        /// uploadComplete is still set so the waiting loop in UploadFile ends.
        /// </summary>
        void Wc_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
        {
            try
            {
                byte[] returnData = e.Result;

                this.downloadResponse = System.Text.Encoding.UTF8.GetString(returnData);

                Trace.WriteLine("<UploadFileTask> Wc_UploadFileCompleted. Result: " + downloadResponse);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<UploadFileTask> Wc_UploadFileCompleted. Exception: " + ex.ToString());
            }

            this.uploadComplete = true;
        }

        void Wc_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            Trace.WriteLine("<UploadFileTask> Wc_DownloadFileCompleted.");
        }

        /// <summary>
        /// Events reporting fewer bytes than already recorded are dropped, so uploadedLength never
        /// decreases.
        /// </summary>
        void Wc_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            if (e.BytesSent >= uploadedLength)
                this.uploadedLength = e.BytesSent;
            else
                return;

            Trace.WriteLine("<UploadFileTask> e.BytesSent: " + e.BytesSent.ToString() + "; e.TotalBytesToSend:" + e.TotalBytesToSend.ToString());

            newPercent = ((e.BytesSent * 100.0) / e.TotalBytesToSend);
            Trace.WriteLine("<UploadFileTask> Wc_UploadProgressChanged: " + newPercent.ToString());

            OnProgress(new TransferProgressChangedEventArgs(e.BytesSent, e.TotalBytesToSend, this.uploadSpeed, newPercent, this.ElapsedTime, System.TimeSpan.Zero, this));
        }

        /// <summary>
        /// Reports download of the server's reply through the same progress event used for the
        /// upload.
        /// </summary>
        void Wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            newPercent = ((e.BytesReceived * 100.0) / e.TotalBytesToReceive);

            OnProgress(new TransferProgressChangedEventArgs(e.BytesReceived, e.TotalBytesToReceive, this.uploadSpeed, newPercent, this.ElapsedTime, System.TimeSpan.Zero, this));
        }

        /// <summary>
        /// Aborting the request makes a blocked write or GetResponse in HttpUploadFile end with an
        /// exception instead of waiting for the server.
        /// </summary>
        protected override void OnCanceling(EventArgs e)
        {
            if (this.uploadRequest != null)
            {
                this.uploadRequest.Abort();
            }

            if (this.uploadResponse != null)
            {
               this.uploadResponse.Close();
            }

            base.OnCanceling(e);
        }

        /// <summary>
        /// A task that already completed is reset first, so Start can rerun the same upload.
        /// </summary>
        public void Start()
        {
            if (State == Syromex.Library.AsyncTaskRunState.Completed)
                Reset();

            base.Start();
        }

        public void Failed()
        {
            this.DoComplete(false);
        }

        public void Failed(Exception ex)
        {
            this.DoComplete(false, ex);
        }

        protected virtual void OnGotFile()
        { }

        public long TotalLength
        {
            get { return totalLength; }
            private set
            {
                if (value != this.totalLength)
                {
                    this.totalLength = value;
                }
            }
        }

        public long UploadedLength
        {
            get { return uploadedLength; }
        }
        public double Speed
        {
            get { return uploadSpeed; }
        }
        /// <summary>
        /// Returns the time accumulated by finished runs; OnWork adds each run's span once
        /// HttpUploadFile returns.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            get
            {
                if (elapseTime != TimeSpan.MinValue)
                    return elapseTime;
                else
                    return DateTime.Now - uploadStartTime;
            }
        }
        /// <summary>
        /// Estimates the time left from the average rate so far: bytes left divided by bytes done
        /// per second. Example: 25 MB of 100 MB sent in 10 s gives 2.5 MB/s, so 30 s left. During a
        /// live run the span since uploadStartTime is added, and a rate so small that the result
        /// exceeds TimeSpan's range is reported as zero.
        /// </summary>
        public TimeSpan RemainingTime
        {
            get
            {
                if (uploadedLength > 0 && totalLength > 0)
                {

                    TimeSpan timeSpan = ElapsedTime;
                    if (uploadStartTime != DateTime.MinValue)
                        timeSpan += DateTime.Now.Subtract(uploadStartTime);

                    double totalSec = timeSpan.TotalSeconds;
                    TimeSpan remaining;
                    try
                    {
                        remaining = TimeSpan.FromSeconds((totalLength - uploadedLength) / (uploadedLength / totalSec));
                    }
                    catch (OverflowException)
                    {
                        remaining = TimeSpan.Zero;
                    }
                    return remaining;
                }
                else
                    return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Body returned by the last HttpUploadFile call, set even when that run failed.
        /// </summary>
        public string UploadResult {
            get
            {
               return uploadResult;
            }
        }

        public string LocalPath
        {
            get { return filePath; }
        }

    };
 
}
