/*
 * Hands out temporary paths where data for a file consumer can be written first, each in a fresh
 * VirtualFileCaches subfolder of the system temp folder named by a new UUID. A caller gets a path
 * from GetCacheFile or GetCacheDir, writes there, then calls Commit to move the result to the
 * consumer. Disposing deletes whatever temporary file and folder are still tracked. When the
 * consumer is a hosted file-system entry, its own path is handed out and nothing temporary is
 * made.
 */
using System;
using System.IO;
using ZALRELIN.Common;

namespace ZALRELIN.Device
{
    public class FileConsumerCacher : DisposableObject
    {
        private IFileConsumer consumer;

        private MutableDirectoryInfo tempDirInfo;
        private MutableFileInfo tempFileInfo;

        public FileConsumerCacher(IFileConsumer consumer)
        {
            this.consumer = consumer;
        }

        /// <summary>
        /// The folder is deleted recursively, so files that Commit didn't move go with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if(this.tempFileInfo != null && this.tempFileInfo.Exists)
            {
                this.tempFileInfo.SafeDelete();
            }
            if(this.tempDirInfo != null && this.tempDirInfo.Exists)
            {
                this.tempDirInfo.SafeDelete(true);
                this.tempDirInfo = null;
            }
        }

        /// <summary>
        /// Creates a new empty folder on each call and tracks only the latest one for Commit and
        /// Dispose.
        /// </summary>
        public string GetCacheDir()
        {
            var tempDir = Path.Combine(Path.GetTempPath(), "VirtualFileCaches", 
                Common.GuidHelper.ToUUIDString(Guid.NewGuid()));
            this.tempDirInfo = new MutableDirectoryInfo(tempDir);
            this.tempDirInfo.Create();
                        
            return tempDir;
        }
        /// <summary>
        /// Only a path is returned, and the file itself isn't created here. Only the last segment
        /// of fileName is kept, split the Unix way, and a UUID name is used when that segment is
        /// empty.
        /// </summary>
        public string GetCacheFile(string fileName)
        {
            var file = this.consumer as IFileSystemInfo;
            if(file != null && file.IsHosted)
            {
                return file.FullName;
            }

            var tempDir = Path.Combine(Path.GetTempPath(), "VirtualFileCaches",
                Common.GuidHelper.ToUUIDString(Guid.NewGuid()));
            var dirInfo = new MutableDirectoryInfo(tempDir);
            dirInfo.Create();
            this.tempDirInfo = dirInfo;
            
            var fn = UnixPath.GetFileName(fileName);
            if (string.IsNullOrEmpty(fn))
                fn = Common.GuidHelper.ToUUIDString(Guid.NewGuid());
            fn = Path.Combine(tempDir, fn);

            this.tempFileInfo = new MutableFileInfo(fn);
            return fn;
        }

        /// <summary>
        /// A written temp file takes precedence. Otherwise only the first file found in the tracked
        /// folder is moved, and any others are left for Dispose to delete. For a hosted consumer
        /// nothing is tracked, so Commit does nothing.
        /// </summary>
        public void Commit()
        {
            if (this.tempFileInfo != null && this.tempFileInfo.Exists)
            {
                this.tempFileInfo.MoveTo(this.consumer);
                return;
            }
            if (this.tempDirInfo != null && this.tempDirInfo.Exists)
            {
                foreach (var item in this.tempDirInfo.GetFiles())
                {
                    item.MoveTo(this.consumer);
                    break;
                }
            }
        }
    }
}
