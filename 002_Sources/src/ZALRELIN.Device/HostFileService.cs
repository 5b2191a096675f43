/*
 * Implements IFileService over the host file system. Copy, move, rename and replace go to
 * System.IO.File, info lookups wrap the path in mutable info objects, and the current directory is
 * the process-wide one.
 */
using System;
using System.IO;

namespace ZALRELIN.Device {
    public class HostFileService : IFileService {
        public IMutableDirectoryInfo GetDirectoryInfo(String path) {
            return new MutableDirectoryInfo(path);
        }

        public IMutableFileInfo GetFileInfo(String path) {
            return new MutableFileInfo(path);
        }

        public Boolean Copy(String sourceFileName, String destFileName, Boolean overwrite) {
            // The result is always true here and in Move and Replace; a failure surfaces as an
            // exception from System.IO instead of false.
            File.Copy(sourceFileName, destFileName, overwrite);
            return true;
        }

        public Boolean Move(String sourceFileName, String destFileName) {
            File.Move(sourceFileName, destFileName);
            return true;
        }

        public Boolean Rename(String path, String name) {
            // A bare name such as "new.txt" has an empty directory part, so it is placed beside
            // the file: "C:\a\old.txt" becomes "C:\a\new.txt". A name with its own directory is
            // used as given.
            if(String.IsNullOrEmpty(Path.GetDirectoryName(name)))
                name = Path.Combine(Path.GetDirectoryName(path), name);
            File.Move(path, name);
            return true;
        }
        public Boolean Replace(String sourceFileName, String destinationFileName, String destinationBackupFileName, Boolean ignoreMetadataErrors) {
            File.Replace(sourceFileName, destinationFileName, destinationBackupFileName, ignoreMetadataErrors);
            return true;
        }

        public String CurrentDirectory {
            get { return Directory.GetCurrentDirectory(); }
            // Changes the working directory for the whole process.
            set { Directory.SetCurrentDirectory(value); }
        }

        public IPathService PathUtils {
            get { return PathUtilsBase.Instance; }
        }
    }
}
