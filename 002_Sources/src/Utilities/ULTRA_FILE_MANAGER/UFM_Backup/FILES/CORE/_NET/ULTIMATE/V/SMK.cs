using System.Runtime.InteropServices.ComTypes;
using System.IO;

namespace A
{
    public class SMK : RMK
    {
        private string filePath;

        public SMK(IStream source, string path, int bufferLength,
                 ZALRELIN.Device.IAsyncTaskCompletedEventHandler completed, object state)
            : base(source, null, bufferLength, completed, state)
        {
            this.filePath = path;
        }

        protected override bool I(object state)
        {
            FileInfo info = new FileInfo(this.filePath);

            if (!info.Directory.Exists)
            {
                info.Directory.Create();
            }

            using (Stream innerstream = this.targetStream = info.Create())
            {
                return base.I(state);
            }
        }
    }
}
