using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Syromex.Library;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Tasks.Download;

namespace Syromex.Library.Tests
{
    /// <summary>A download task that records when it finds the file already there.</summary>
    internal sealed class RecordingDownload : DownloadFileTask
    {
        public int GotFile;

        public RecordingDownload(string folder, string url, DownloadFileExistBehavior mode)
            : base(folder, string.Empty, url, string.Empty, mode, null)
        {
        }

        protected override void OnGotFile()
        {
            GotFile++;
        }
    }

    public class DownloadTests
    {
        private static readonly byte[] Data = LocalHttpServer.RandomBytes(100000, 1);

        public DownloadTests()
        {
            System.Threading.ThreadPool.SetMinThreads(16, 16);
        }

        [Fact]
        public void DownloadsAUrlIntoAFolderUnderTheDispositionName()
        {
            using (var server = new LocalHttpServer(c =>
            {
                c.Response.AddHeader("Content-Disposition", "attachment; filename=\"report.pdf\"");
                LocalHttpServer.Send(c, Data, 10000, 60);
            }))
            {
                var folder = LocalHttpServer.NewFolder();
                var task = new DownloadFileTask(folder, "ignored.bin", server.Url + "get?id=7", string.Empty, DownloadFileExistBehavior.Replace, "me");
                var progress = new List<int>();
                task.ProgressChanged += (s, e) => { lock (progress) progress.Add(e.ProgressPercentage); };
                task.Start();
                var result = task.WaitResult(20000);

                Assert.Equal(AsyncTaskStatus.Succeeded, result.Status);
                Assert.Equal(Path.Combine(folder, "report.pdf"), task.DestFileName);
                Assert.Equal(Data, File.ReadAllBytes(task.DestFileName));
                Assert.False(File.Exists(task.DestFileName + ".wafdl"));
                Assert.Equal(100000, task.TotalLength);
                Assert.Equal(100000, task.DownloadedLength);
                Assert.Equal(server.Url + "get?id=7", task.SourceUrl);
                Assert.Equal(100, progress.Last());
                Assert.True(progress.Count > 1);
                Assert.True(task.Speed > 0);
                Assert.Equal(TimeSpan.Zero, task.RemainingTime);
            }
        }

        [Fact]
        public void RenamesBesideAnExistingFileOrSkipsIt()
        {
            using (var server = new LocalHttpServer(c =>
            {
                c.Response.AddHeader("Last-Modified", "Sat, 01 Jan 2000 00:00:00 GMT");
                LocalHttpServer.Send(c, Data);
            }))
            {
                var folder = LocalHttpServer.NewFolder();
                var existing = Path.Combine(folder, "data.bin");
                var old = LocalHttpServer.RandomBytes(100000, 2);
                File.WriteAllBytes(existing, old);

                var rename = new DownloadFileTask(folder, string.Empty, server.Url + "files/data.bin", string.Empty, DownloadFileExistBehavior.Rename, null);
                rename.Start();
                Assert.True(rename.Wait(20000));
                Assert.Equal(Path.Combine(folder, "data(1).bin"), rename.DestFileName);
                Assert.Equal(Data, File.ReadAllBytes(rename.DestFileName));
                Assert.Equal(old, File.ReadAllBytes(existing));

                foreach (var mode in new[] { DownloadFileExistBehavior.ExistSkip, DownloadFileExistBehavior.TimeSizeMatchSkip })
                {
                    var skip = new RecordingDownload(folder, server.Url + "files/data.bin", mode);
                    skip.Start();
                    Assert.True(skip.Wait(20000));
                    Assert.Equal(existing, skip.DestFileName);
                    Assert.Equal(0, skip.DownloadedLength);
                    Assert.Equal(old, File.ReadAllBytes(existing));
                    Assert.Equal(mode == DownloadFileExistBehavior.ExistSkip ? 1 : 0, skip.GotFile);
                }

                var replace = new DownloadFileTask(folder, string.Empty, server.Url + "files/data.bin", string.Empty, DownloadFileExistBehavior.Replace, null);
                replace.Start();
                Assert.True(replace.Wait(20000));
                Assert.Equal(Data, File.ReadAllBytes(existing));
            }
        }

        [Fact]
        public void ResumesAStoppedDownloadWithARangeRequest()
        {
            using (var server = new LocalHttpServer(c => LocalHttpServer.Send(c, Data, 5000, 40)))
            {
                var folder = LocalHttpServer.NewFolder();
                var task = new DownloadFileTask(folder, string.Empty, server.Url + "big.bin", string.Empty, DownloadFileExistBehavior.Replace, null);
                var stopped = false;
                task.ProgressChanged += (s, e) =>
                {
                    if (e.ProgressPercentage > 0 && e.ProgressPercentage < 100 && !stopped)
                    {
                        stopped = true;
                        ((CancelableProgressChangedEventArgs)e).Cancel = true;
                    }
                };
                task.Start();
                Assert.True(SpinWait.SpinUntil(() => task.IsCompleted, 20000));
                Assert.Equal(AsyncTaskStatus.Cancelled, task.Status);
                var partial = task.DownloadedLength;
                Assert.InRange(partial, 1, Data.Length - 1);
                Assert.Equal(partial, new FileInfo(task.DestFileName + ".wafdl").Length);
                Assert.False(File.Exists(task.DestFileName));

                task.Restart();
                Assert.True(task.Wait(20000));
                Assert.Equal(Data, File.ReadAllBytes(task.DestFileName));
                Assert.Equal("GET /big.bin bytes=" + partial + "-" + Data.Length, server.Requests.Last());
            }
        }

        [Fact]
        public void FollowsARedirectAndFailsOnMissingFiles()
        {
            using (var server = new LocalHttpServer(c =>
            {
                if (c.Request.Url.AbsolutePath == "/old")
                {
                    c.Response.StatusCode = 302;
                    c.Response.RedirectLocation = "/new/moved.bin";
                }
                else if (c.Request.Url.AbsolutePath == "/new/moved.bin")
                {
                    LocalHttpServer.Send(c, Data);
                }
                else
                {
                    c.Response.StatusCode = 404;
                }
            }))
            {
                var folder = LocalHttpServer.NewFolder();
                var task = new DownloadFileTask(folder, string.Empty, server.Url + "old", string.Empty, DownloadFileExistBehavior.Replace, null);
                task.Start();
                Assert.True(task.Wait(20000));
                Assert.Equal(Path.Combine(folder, "moved.bin"), task.DestFileName);
                Assert.Equal(Data, File.ReadAllBytes(task.DestFileName));

                var missing = new DownloadFileTask(folder, string.Empty, server.Url + "none.bin", string.Empty, DownloadFileExistBehavior.Replace, null);
                missing.Start();
                var result = missing.WaitResult(20000);
                Assert.Equal(AsyncTaskStatus.Failed, result.Status);
                Assert.Contains("404", result.ErrorText);
                Assert.False(File.Exists(Path.Combine(folder, "none.bin")));
            }
        }

        [Fact]
        public void DownloadServiceRunsAtMostMaxParallel()
        {
            int running = 0, peak = 0;
            using (var server = new LocalHttpServer(c => LocalHttpServer.Send(c, Data, 20000, 150)))
            {
                var folder = LocalHttpServer.NewFolder();
                var service = DownloadServices.Instance;
                service.MaxParallelTaskCount = 2;
                var added = new List<IDownloadFileTask>();
                var removed = new List<IDownloadFileTask>();
                DownloadFileTaskEventHandler onAdded = (s, e) => { lock (added) added.Add(e.Task); };
                DownloadFileTaskEventHandler onRemoved = (s, e) => { lock (removed) removed.Add(e.Task); };
                service.TaskAdded += onAdded;
                service.TaskRemoved += onRemoved;
                try
                {
                    var tasks = Enumerable.Range(0, 4)
                        .Select(i => DownloadHelper.AddDownload(folder, server.Url + "file" + i + ".bin", DownloadFileExistBehavior.Replace, null)).ToList();
                    Assert.Equal(4, service.Tasks.Count);
                    Assert.Same(tasks[1], service.Tasks[1]);
                    Assert.Same(tasks[2], DownloadHelper.AddDownload(folder, server.Url + "file2.bin", DownloadFileExistBehavior.Replace, null));
                    Assert.Equal(tasks, added);
                    foreach (DownloadFileTask task in tasks)
                    {
                        task.Executing += (s, e) => { lock (added) peak = Math.Max(peak, ++running); };
                        task.Completed += (s, e) => { lock (added) running--; };
                    }
                    foreach (DownloadFileTask task in tasks) task.Start();

                    Assert.True(AsyncTask.WaitAll(tasks.ToArray(), 30000));
                    Assert.True(SpinWait.SpinUntil(() => removed.Count == 4, 5000));
                    Assert.Equal(2, peak);
                    Assert.Empty(service.Tasks);
                    foreach (var task in tasks)
                    {
                        Assert.True(task.IsCompletedSuccessfully);
                        Assert.StartsWith(Path.Combine(folder, "waffle_file"), task.DestFileName);
                        Assert.Equal(Data, File.ReadAllBytes(task.DestFileName));
                    }
                }
                finally
                {
                    service.TaskAdded -= onAdded;
                    service.TaskRemoved -= onRemoved;
                }
            }
        }

        [Fact]
        public void ResultTaskCompletesWithWhatItWasGiven()
        {
            var failed = new ResultTask(false, "could not copy", null, "tag");
            failed.Start();
            var result = failed.WaitResult(5000);
            Assert.Equal(AsyncTaskStatus.Failed, result.Status);
            Assert.Equal("could not copy", result.ErrorText);
            Assert.Equal(false, result.Result);

            SyncItemCompletedEventArgs item = null;
            var succeeded = new ResultTask(true, (SyncItemCompletedHandler)((s, e) => item = e), "tag");
            succeeded.Start();
            Assert.Equal(AsyncTaskStatus.Succeeded, succeeded.WaitResult(5000).Status);
            Assert.True(SpinWait.SpinUntil(() => item != null, 2000));
            Assert.Equal("tag", item.UserState);
        }
    }

    public class UploadTests
    {
        [Fact]
        public void PostsAFileAsMultipartFormData()
        {
            var data = LocalHttpServer.RandomBytes(8 * 1024 * 1024, 3);
            byte[] body = null;
            string contentType = null;
            using (var server = new LocalHttpServer(c =>
            {
                contentType = c.Request.ContentType;
                var received = new MemoryStream();
                // the body is larger than the socket buffers, so waiting here holds the upload past its 200 ms report interval
                Thread.Sleep(500);
                var buffer = new byte[65536];
                int read;
                while ((read = c.Request.InputStream.Read(buffer, 0, buffer.Length)) > 0)
                    received.Write(buffer, 0, read);
                body = received.ToArray();
                var answer = Encoding.UTF8.GetBytes("{\"url\":\"stored\"}");
                c.Response.OutputStream.Write(answer, 0, answer.Length);
            }))
            {
                var path = Path.Combine(LocalHttpServer.NewFolder(), "photo.jpg");
                File.WriteAllBytes(path, data);
                var task = new UploadFileTask(path, server.Url + "upload", string.Empty, "state");
                var percents = new List<double>();
                var remaining = new List<TimeSpan>();
                task.ProgressChanged += (s, e) =>
                {
                    var args = (TransferProgressChangedEventArgs)e;
                    percents.Add(args.HiProgressPercentage);
                    if (args.HiProgressPercentage < 100) remaining.Add(task.RemainingTime);
                    Assert.Equal(args.TotalLength, data.Length);
                };
                task.Start();
                var result = task.WaitResult(60000);

                Assert.Equal(AsyncTaskStatus.Succeeded, result.Status);
                Assert.Equal("{\"url\":\"stored\"}", task.UploadResult);
                Assert.Equal(100, percents.Last());
                Assert.Contains(remaining, r => r > TimeSpan.Zero);
                Assert.True(task.ElapsedTime > TimeSpan.Zero);
                Assert.Equal(data.Length, task.UploadedLength);
                Assert.Equal(data.Length, task.TotalLength);

                var boundary = contentType.Substring(contentType.IndexOf("boundary=") + 9);
                var text = Encoding.GetEncoding(28591).GetString(body);
                Assert.Contains("filename=\"photo.jpg\"", text.Substring(0, 500));
                var start = text.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4;
                var end = text.IndexOf("\r\n--" + boundary + "--", StringComparison.Ordinal);
                Assert.True(data.SequenceEqual(body.Skip(start).Take(end - start)));
            }
        }

        [Fact]
        public void FailsOnAnErrorAnswerOrAClosedPort()
        {
            var path = Path.Combine(LocalHttpServer.NewFolder(), "a.txt");
            File.WriteAllText(path, "hello");
            using (var server = new LocalHttpServer(c =>
            {
                var missing = c.Request.Url.AbsolutePath == "/missing";
                c.Response.StatusCode = missing ? 404 : 200;
                var answer = Encoding.UTF8.GetBytes(missing ? "{\"errorInfo\":\"no such place\"}" : "{}");
                c.Response.ContentLength64 = answer.Length;
                c.Response.OutputStream.Write(answer, 0, answer.Length);
            }))
            {
                // more uploads to one server than it keeps connections for: each must give its connection back
                foreach (var name in new[] { "upload", "upload", "missing", "missing", "upload" })
                {
                    var task = new UploadFileTask(path, server.Url + name, string.Empty, null);
                    task.Start();
                    var result = task.WaitResult(10000);
                    Assert.Equal(name == "missing" ? AsyncTaskStatus.Failed : AsyncTaskStatus.Succeeded, result.Status);
                    if (name == "missing") Assert.Contains("no such place", result.ErrorText);
                }

                var again = new UploadFileTask(path, server.Url + "upload", string.Empty, null);
                again.Start();
                Assert.Equal(AsyncTaskStatus.Succeeded, again.WaitResult(10000).Status);
                again.Restart();
                Assert.Equal(AsyncTaskStatus.Succeeded, again.WaitResult(10000).Status);
                Assert.Equal(5, again.UploadedLength);
            }

            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var closed = new UploadFileTask(path, "http://127.0.0.1:" + port + "/upload", string.Empty, null);
            closed.Start();
            var closedResult = closed.WaitResult(20000);
            Assert.Equal(AsyncTaskStatus.Failed, closedResult.Status);
            Assert.False(string.IsNullOrEmpty(closedResult.ErrorText));
        }
    }

    public class HttpFileProviderTests
    {
        [Fact]
        public void ReadsTheNameLengthAndContentOfAUrl()
        {
            var data = LocalHttpServer.RandomBytes(5000, 4);
            using (var server = new LocalHttpServer(c => LocalHttpServer.Send(c, data)))
            {
                IFileProvider file = new HttpFileProvider(server.Url + "docs/manual.txt");
                Assert.Equal("manual.txt", file.Name);
                Assert.True(file.Exists);
                Assert.Equal(5000, file.Length);
                using (var stream = file.OpenRead(FileOptions.None))
                {
                    var copy = new MemoryStream();
                    stream.CopyTo(copy);
                    Assert.Equal(data, copy.ToArray());
                }
            }
        }
    }
}
