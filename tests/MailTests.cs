using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Syromex.Library;
using Newtonsoft.Json.Linq;
using Syromex.CBS;
using Xunit;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace Syromex.Library.Tests
{
    /// <summary>The SMTP server of tests/smtp_server.py (python3-aiosmtpd) on 127.0.0.1, storing each message as JSON.</summary>
    internal sealed class LocalSmtpServer : IDisposable
    {
        private readonly Process process;
        public readonly int Port;
        private readonly string folder = LocalHttpServer.NewFolder();

        public LocalSmtpServer()
        {
            var script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "smtp_server.py");
            process = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + script + "\" \"" + folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            Port = int.Parse(process.StandardOutput.ReadLine());
        }

        public JObject NextMessage()
        {
            string file = null;
            Assert.True(SpinWait.SpinUntil(() => (file = Directory.GetFiles(folder, "*.json").FirstOrDefault()) != null, 10000));
            var message = JObject.Parse(File.ReadAllText(file));
            File.Delete(file);
            return message;
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            if (!process.WaitForExit(5000)) process.Kill();
        }
    }

    internal sealed class BytesFile : IFileProvider
    {
        private readonly byte[] data;

        public BytesFile(string name, byte[] data)
        {
            Name = name;
            this.data = data;
        }

        public string Name { get; private set; }
        public bool Exists { get { return data != null; } }
        public long Length { get { return data.Length; } }
        public Stream OpenRead(FileOptions options) { return new MemoryStream(data); }
    }

    public class MailTests
    {
        private static readonly byte[] Report = Encoding.UTF8.GetBytes("report line 1\nreport line 2\n");
        private static readonly byte[] Picture = LocalHttpServer.RandomBytes(20000, 5);

        private static Email NewMail(IFileProvider picture)
        {
            var mail = new Email("sender@example.test", "to@example.test", "Weekly report", "See the attached files.");
            mail.CC.Add("cc@example.test");
            mail.BCC.Add("hidden@example.test");
            mail.Attachments.Add(new BytesFile("report.txt", Report));
            mail.Attachments.Add(picture);
            mail.Attachments.Add(new BytesFile("missing.txt", null));
            return mail;
        }

        [Fact]
        public void SendsAMailWithItsAttachments()
        {
            using (var smtp = new LocalSmtpServer())
            {
                SyncCompletedEventArgs completed = null;
                var task = NewMail(new BytesFile("picture.png", Picture))
                    .Send("127.0.0.1", smtp.Port, "user", "secret", SendMailOptions.Default, (s, e) => completed = e, "state");
                var result = task.WaitResult(20000);
                Assert.True(result.Status == AsyncTaskStatus.Succeeded, result.ErrorText + result.Error);

                var message = smtp.NextMessage();
                Assert.Equal("Weekly report", (string)message["subject"]);
                Assert.Equal("See the attached files.", (string)message["body"]);
                Assert.Equal("sender@example.test", (string)message["from"]);
                Assert.Equal("to@example.test", (string)message["to"]);
                Assert.Equal("cc@example.test", (string)message["cc"]);
                Assert.Equal(new[] { "to@example.test", "cc@example.test", "hidden@example.test" }, message["rcpt_tos"].ToObject<string[]>());
                var attachments = message["attachments"].ToDictionary(a => (string)a["name"], a => Convert.FromBase64String((string)a["data"]));
                Assert.Equal(new[] { "report.txt", "picture.png" }, attachments.Keys);
                Assert.Equal(Report, attachments["report.txt"]);
                Assert.Equal(Picture, attachments["picture.png"]);
                Assert.True(SpinWait.SpinUntil(() => completed != null, 5000));
                Assert.Equal("state", completed.UserState);
            }
        }

        [Fact]
        public void ZipsTheAttachmentsIntoOneFile()
        {
            using (var http = new LocalHttpServer(c => LocalHttpServer.Send(c, Picture)))
            using (var smtp = new LocalSmtpServer())
            {
                var task = NewMail(new HttpFileProvider(http.Url + "images/picture.png"))
                    .Send("127.0.0.1", smtp.Port, "user", "secret", SendMailOptions.ZipAttachment, null, null);
                Assert.Equal(AsyncTaskStatus.Succeeded, task.WaitResult(20000).Status);

                var attachment = smtp.NextMessage()["attachments"].Single();
                Assert.Equal(SimpleApplication.ProductName + ".zip", (string)attachment["name"]);
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(new MemoryStream(Convert.FromBase64String((string)attachment["data"]))))
                {
                    var entries = zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().ToList();
                    Assert.Equal(new[] { "report.txt", "picture.png" }, entries.Select(e => e.Name));
                    Assert.All(entries, e => Assert.Equal(ICSharpCode.SharpZipLib.Zip.CompressionMethod.Deflated, e.CompressionMethod));
                    var copy = new MemoryStream();
                    zip.GetInputStream(entries[1]).CopyTo(copy);
                    Assert.Equal(Picture, copy.ToArray());
                }
            }
        }

        [Fact]
        public void SendingToAClosedPortFails()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var task = new Email("a@example.test", "b@example.test", "s", "b").Send("127.0.0.1", port, "u", "p", SendMailOptions.Default, null, null);
            var result = task.WaitResult(20000);
            Assert.Equal(AsyncTaskStatus.Failed, result.Status);
            Assert.False(string.IsNullOrEmpty(result.ErrorText));
        }

        private static string Encode(string text)
        {
            const string key = "KEY_PLACEHOLDER";
            var bytes = text.Select((c, i) => (byte)(c ^ key[i % key.Length])).ToArray();
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '*');
        }

        [Fact]
        public void SendsASupportMailWithSettingsFromTheSupportUrl()
        {
            using (var smtp = new LocalSmtpServer())
            using (var http = new LocalHttpServer(c =>
            {
                var xml = "<smtp><hostname>" + Encode("127.0.0.1") + "</hostname><port>" + Encode(smtp.Port.ToString()) +
                    "</port><address>" + Encode("support@example.test") + "</address><username>" + Encode("support@example.test") +
                    "</username><password>" + Encode("pa55word") + "</password></smtp>";
                var bytes = Encoding.UTF8.GetBytes(xml);
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }))
            {
                Environment.SetEnvironmentVariable("SYROMEX_SMTP_INFO_URL", http.Url + "interface.php?m=smtpinfo");
                var info = CbsSupportHelper.GetWSMailInfo();
                Assert.Equal("127.0.0.1", info.HostName);
                Assert.Equal(smtp.Port, info.HostPort);
                Assert.Equal("support@example.test", info.UserName);
                Assert.Equal("pa55word", info.Password);

                var mail = new Email(null, "customer@example.test", "Help", "It does not start.");
                var task = CbsSupportHelper.SendMail(mail, SendMailOptions.Default, null, null);
                Assert.Equal(AsyncTaskStatus.Succeeded, task.WaitResult(20000).Status);
                var message = smtp.NextMessage();
                Assert.Equal("support@example.test", (string)message["from"]);
                Assert.Equal("customer@example.test", (string)message["to"]);
                Assert.Equal("Help", (string)message["subject"]);
            }
        }
    }
}
