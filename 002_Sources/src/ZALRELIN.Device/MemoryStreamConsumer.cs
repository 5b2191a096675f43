/*
 * Keeps consumed data in an in-memory stream and lets it be read back. Each OpenRead wraps that
 * same stream with the shared lock, and ToArray copies out the whole buffer regardless of the
 * stream's position.
 */
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using Syromex.COM;

namespace ZALRELIN.Device
{
    public class MemoryStreamConsumer : StreamConsumer, IFileProvider
    {
        public MemoryStreamConsumer() : base(new MemoryStream(), true)
        {}

        public System.IO.Stream OpenRead(FileOptions options)
        {
            return new BufferedStream(new StreamAlone(this.stream, this.syncRoot), 4096);
        }
        public System.Runtime.InteropServices.ComTypes.IStream OpenRead(int options)
        {
            return new IStreamAlone(new ComStreamAdapter(this.stream, false), this.syncRoot, false);
        }

        public byte[] ToArray()
        {
            return ((MemoryStream)this.stream).ToArray();
        }
    }
}
