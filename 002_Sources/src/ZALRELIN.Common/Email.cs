/*
 * Holds a mail's subject, body, sender, recipient lists and attachment providers, and sends it
 * over SMTP through a private task. Send builds a SendmailTask around this same Email instance
 * (not a copy), starts it and returns it. The task's OnWork copies the fields into a MailMessage
 * and attaches the files, either one by one or packed into a single zip in a temp file. It then
 * sends with the given credentials and, in a finally block, closes every attachment stream and
 * deletes the temp file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;

using ZALRELIN.Device;
using ICSharpCode.SharpZipLib.Zip;

namespace ZALRELIN.Common
{
    /// <summary>
    /// 邮件信息的扩展类型
    /// </summary>
    public class Email
    {
        #region Private Fields

        private string subject;
        private string body;
        private string from;
        /// <summary>
        /// The recipient, copy and attachment lists start empty and are never replaced, so the
        /// collection properties always return these same list objects.
        /// </summary>
        private List<string> to = new List<string>();
        /// <summary>
        /// 抄送
        /// </summary>
        private List<string> cc = new List<string>();
        private List<string> bcc = new List<string>();
        private List<IFileProvider> attachments = new List<IFileProvider>();

        #endregion

        #region Constructors

        /// <summary>
        /// 创建<see cref="Email"/>实例
        /// </summary>
        public Email()
        {


        }
        /// <summary>
        /// 创建<see cref="Email"/>实例
        /// </summary>
        public Email(string subject, string body)
        {
            this.subject = subject;
            this.body = body;
        }

        /// <summary>
        /// 创建<see cref="Email"/>实例
        /// </summary>
        public Email(string from, string to, string subject, string body)
        {
            this.from = from;
            // A null or empty address is skipped, so To stays empty instead of holding a blank
            // entry that MailMessage.To.Add would reject.
            if (!string.IsNullOrEmpty(to))
            {
                this.to.Add(to);
            }
            this.subject = subject;
            this.body = body;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 邮件的主题
        /// </summary>
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }
        /// <summary>
        /// 邮件的主要内容
        /// </summary>
        public string Body
        {
            get { return body; }
            set { body = value; }
        }
        /// <summary>
        /// 发件人邮箱地址
        /// </summary>
        public string From
        {
            get { return from; }
            set { from = value; }
        }
        /// <summary>
        /// 收件人地址集合
        /// </summary>
        public ICollection<string> To
        {
            // Returns the live list, so callers add recipients here before calling Send.
            get { return to; }
        }
        /// <summary>
        /// 抄送的地址集合
        /// </summary>
        public ICollection<string> CC
        {
            get { return cc; }
        }
        /// <summary>
        /// 暗送的地址集合
        /// </summary>
        public ICollection<string> BCC
        {
            get { return bcc; }
        }
        /// <summary>
        /// 获取附件的路径集合
        /// </summary>
        public ICollection<IFileProvider> Attachments
        {
            get { return attachments; }
        }

        #endregion

        #region Send

        /// <summary>
        /// Captures the Email and the SMTP settings; the completion handler and user state go to
        /// the AsyncTask base.
        /// </summary>
        private class SendmailTask : AsyncTask
        {
            private Email mail;
            private string smtpServer;
            private int smtpPort;
            private string userName;
            private string password;
            private SendMailOptions options;

            public SendmailTask(Email mail, string smtpServer, int smtpPort, string userName, string password
                 , SendMailOptions options, SyncCompletedHandler completed, object userState)
                : base(completed, userState)
            {
                this.mail = mail;
                this.smtpServer = smtpServer;
                this.smtpPort = smtpPort;
                this.userName = userName;
                this.password = password;
                this.options = options;
            }

            protected override bool OnWork(object workUserState)
            {
                MailMessage msg = new MailMessage();
                msg.Subject = mail.Subject;
                msg.Body = mail.Body;
                // MailAddress throws on a null or malformed From; this happens before any stream
                // or temp file is opened.
                msg.From = new MailAddress(mail.From);

                foreach (string item in mail.To)
                {
                    msg.To.Add(item);
                }
                foreach (string item in mail.CC)
                {
                    msg.CC.Add(item);
                }
                foreach (string item in mail.BCC)
                {
                    msg.Bcc.Add(item);
                }

                // Empty means no zip was made; the finally block uses this to decide whether to
                // delete a temp file.
                string tempFile = string.Empty;
                if (mail.Attachments.Count > 0)
                {
                    // The flag is tested with a bitwise AND, so ZipAttachment still applies when
                    // combined with other options.
                    if ((options & SendMailOptions.ZipAttachment) == SendMailOptions.ZipAttachment)
                    {
                        //压缩文件后添加到邮件附件中
                        tempFile = Path.GetTempFileName();
                        ZipOutputStream zip = new ZipOutputStream(File.Create(tempFile));
                        // Level 9 is the strongest Deflate compression, which trades CPU time for
                        // a smaller attachment.
                        zip.SetLevel(9);

                        int count = 0;
                        foreach (IFileProvider item in mail.Attachments)
                        {
                            // Providers whose file does not exist are skipped silently; for
                            // example, three attachments with one missing give two zip entries and
                            // count 2.
                            if (item.Exists)
                            {
                                using (Stream inputStream = item.OpenRead(FileOptions.SequentialScan))
                                {
                                    zip.PutNextEntry(new ZipEntry(item.Name) { CompressionMethod = CompressionMethod.Deflated });
                                    inputStream.CopyTo(zip);
                                    count++;
                                }
                            }
                        }

                        // Closing finishes the zip directory and closes the underlying file
                        // stream, so the temp file can be reopened for reading on the next lines.
                        zip.Close();
                        // If no attachment existed, the mail goes out with no zip. The empty temp
                        // file is still deleted, because tempFile is already set.
                        if (count > 0)
                        {
                            // The single attachment is named after the product name with a zip
                            // extension, whatever the names of the entries inside it.
                            msg.Attachments.Add(new Attachment(File.OpenRead(tempFile)
                                , Syromex.Library.PathHelper.AppendExtension(SimpleApplication.ProductName, "zip")));
                        }
                    }
                    else
                    {
                        foreach (IFileProvider item in mail.Attachments)
                        {
                            if (item.Exists)
                            {
                                // The stream stays open here because the Attachment reads it
                                // during Send; the finally block closes it.
                                Stream inputStream = item.OpenRead(FileOptions.SequentialScan);
                                msg.Attachments.Add(new Attachment(inputStream, item.Name));
                            }
                        }
                    }
                }

                try
                {
                    SmtpClient client = new SmtpClient(smtpServer, smtpPort);
                    // Credentials are set on every send, even when userName and password are
                    // empty.
                    client.Credentials = new NetworkCredential(userName, password);
                    client.Send(msg);
                }
                finally
                {
                    // Runs whether Send succeeded or threw. It closes each attachment's content
                    // stream, which also releases the handle on the temp zip so it can be deleted.
                    foreach (Attachment item in msg.Attachments)
                    {
                        Stream stream = item.ContentStream;
                        if (stream != null)
                        {
                            stream.Close();
                        }
                    }
                    if (!string.IsNullOrEmpty(tempFile))
                    {
                        Syromex.Library.FileSystemHelper.DeleteFile(tempFile);
                    }
                }
                // True is reached only when Send completes; a failed send throws out of OnWork
                // instead of returning false.
                return true;
            }
        }

        /// <summary>
        /// 发送邮件到指定的地址
        /// </summary>
        /// <param name="smtpServer">smtp服务器地址</param>
        /// <param name="smtpPort">smtp服务器端口</param>
        /// <param name="userName">用户账号名称</param>
        /// <param name="password">安全证书</param>
        /// <param name="options">发送邮件时的选项</param>
        /// <param name="completed">发送邮件的回调</param>
        /// <param name="userState">用户自定义参数</param>
        /// <returns>发送任务</returns>
        public IAsyncTask Send(string smtpServer, int smtpPort, string userName, string password
            , SendMailOptions options, SyncCompletedHandler completed, object userState)
        {
            // Passes this Email and all settings to a new task, starts it and returns it. The
            // completed handler is later given the outcome along with userState.
            return new SendmailTask(this, smtpServer, smtpPort, userName, password, options
                , completed, userState).Start(ExpectTaskState.Running);
        }

        #endregion
    }
}
