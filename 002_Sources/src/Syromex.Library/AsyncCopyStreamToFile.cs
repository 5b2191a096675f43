using System.Runtime.InteropServices.ComTypes;
using System.IO;

namespace Syromex.Library
{
    public class AsyncCopyStreamToFile : AsyncCopyStreamTask
    {
        private string filePath;

        public AsyncCopyStreamToFile(IStream source, string path, int bufferLength,
                 ZALRELIN.Device.IAsyncTaskCompletedEventHandler completed, object state)
            : base(source, null, bufferLength, completed, state)
        {
            this.filePath = path;
        }

        protected override bool OnWork(object state)
        {
            FileInfo info = new FileInfo(this.filePath);

            if (!info.Directory.Exists)
            {
                info.Directory.Create();
            }

            using (Stream innerstream = this.targetStream = info.Create())
            {
                return base.OnWork(state);
            }
        }
    }
}
