/*
 * Supplies a writable directory for a directory consumer, staging through a temporary folder when
 * needed. Callers call GetCacheDir, write files there, then Commit to move them into the consumer.
 * A hosted mutable directory is used in place, so there is nothing to stage or commit. Disposing
 * deletes any temporary folder, so Commit must come before Dispose or the staged content is lost.
 */
using System;

using Syromex.Common.IO;

namespace ZALRELIN.Device
{
    public class DirConsumerCacher : ZALRELIN.Common.DisposableObject
    {
        private IDirectoryConsumer consumer;

        private MutableDirectoryInfo tempDirInfo;

        public DirConsumerCacher(IDirectoryConsumer consumer)
        {
            this.consumer = consumer;
        }

        protected override void Dispose(bool disposing)
        {
            // The temp folder is deleted recursively regardless of the disposing flag.
            base.Dispose(disposing);
            if (this.tempDirInfo != null && this.tempDirInfo.Exists)
            {
                IMutableDirectoryInfoHelper.SafeDelete(this.tempDirInfo, true);
                this.tempDirInfo = null;
            }
        }

        public string GetCacheDir()
        {
            IMutableDirectoryInfo mutableDirectoryInfo = this.consumer as IMutableDirectoryInfo;
            // For a hosted directory, the real directory is created and returned directly.
            // tempDirInfo stays null, so Commit and Dispose leave it alone.
            if (mutableDirectoryInfo != null && mutableDirectoryInfo.IsHosted)
            {
                mutableDirectoryInfo.Create();
                return mutableDirectoryInfo.FullName;
            }
            // Otherwise a unique folder is made under the system temp path, in
            // VirtualFileCaches/<new GUID>. Calling again replaces the tracked folder, so only the
            // latest one is committed or deleted.
            string text = System.IO.PathUtils.Combine(System.IO.Path.GetTempPath(), "VirtualFileCaches", ZALRELIN.Common.GuidHelper.ToUUIDString(Guid.NewGuid()));
            this.tempDirInfo = new MutableDirectoryInfo(text);
            this.tempDirInfo.Create();
            return text;
        }

        public void Commit()
        {
            if (this.tempDirInfo != null && this.tempDirInfo.Exists)
            {
                DirConsumerCacher.MoveTo(this.tempDirInfo, this.consumer);
            }
        }

        private static void MoveTo(IMutableDirectoryInfo srcDirInfo, IDirectoryConsumer destDirInfo)
        {
            // Top-level files are always moved, each to the consumer's file of the same name.
            foreach (IMutableFileInfo file in IDirectoryInfoHelper.GetFiles(srcDirInfo))
            {
                IFileConsumer file2 = destDirInfo.GetFile(file.Name);
                IMutableFileInfoHelper.MoveTo(file, file2);
            }
            IMutableDirectoryInfo mutableDirectoryInfo = destDirInfo as IMutableDirectoryInfo;
            // Subdirectories move only when the destination is also a mutable directory. Otherwise
            // they remain in the temp folder and are removed on Dispose.
            if (mutableDirectoryInfo != null)
            {
                foreach (IMutableDirectoryInfo dir in IDirectoryInfoHelper.GetDirs(srcDirInfo))
                {
                    IMutableDirectoryInfo directory = mutableDirectoryInfo.GetDirectory(dir.Name);
                    IMutableDirectoryInfoHelper.MoveTo(dir, directory);
                }
            }
        }
    }
}
