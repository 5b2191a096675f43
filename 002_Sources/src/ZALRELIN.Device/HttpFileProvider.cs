/*
 * Exposes a file at a URL through the file-provider interface, deriving its title and name from
 * the URL and downloading with WebClient on demand. Exists always reports true without contacting
 * the server, while Length and OpenRead each issue their own request.
 */
using System.Net;
using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 提供通过 HTTP 获取的文件资源
    /// </summary>
    public class HttpFileProvider : IFileProvider
    {
        readonly string _url;

        public HttpFileProvider(string url)
        {
            _url = url;
        }

        #region IFileSystemObject 成员

        public string Title
        {
            get { return System.IO.Path.GetFileName(_url); }
        }

        public string Name
        {
            get { return System.IO.Path.GetFileName(_url); }
        }

        #endregion

        #region IFileSystemInfoExists 成员

        public bool Exists
        {
            get { return true; }
        }

        #endregion

        #region IFileSystemInfoLength 成员

        public long Length
        {
            // Every read of this property opens a new request to the URL.
            get { return this.GetFileLength(); }
        }

        #endregion

        #region IFileProvider 成员

        public System.IO.Stream OpenRead(System.IO.FileOptions options)
        {
            // The options argument is not used.
            return this.GetFileStream();
        }

        #endregion

        private long GetFileLength()
        {
            using (WebClient wcClient = new WebClient())
            using (Stream stream = wcClient.OpenRead(_url))
            {
                if (stream == null)
                    return 0;
                long length;
                // A missing or non-numeric Content-Length header makes TryParse fail, so the
                // length is reported as 0.
                return long.TryParse(wcClient.ResponseHeaders[HttpResponseHeader.ContentLength], out length) ? length : 0;
            }
        }

        private Stream GetFileStream()
        {
            WebClient wcClient = new WebClient();
            // The caller receives the response stream and must dispose it.
            Stream stream = wcClient.OpenRead(_url);
            return stream;
        }
    }
}
