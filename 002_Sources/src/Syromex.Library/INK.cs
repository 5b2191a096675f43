using System;
using System.IO;

namespace Syromex.Library
{
    public sealed class INK : RJL
    {
        public INK()
        {
        }

        internal static readonly INK gf = new INK();

        public string I(string path1, string path2)
        {
            return PathUtils.Combine(path1, path2);
        }

        public string I(string path1, string path2, string path3)
        {
            return PathUtils.Combine(path1, path2, path3);
        }

        public string I(params string[] paths)
        {
            return PathUtils.Combine(paths);
        }

        public string Z(string path)
        {
            string directoryName = Path.GetDirectoryName(path);
            return directoryName;
        }

        public string AB(string path)
        {
            string fileName = Path.GetFileName(path);
            return fileName;
        }

        public string BB(string path)
        {
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
            return fileNameWithoutExtension;
        }

        public string CB(string path)
        {
            string extension = Path.GetExtension(path);
            return extension;
        }

        public string DB(string path)
        {
            char[] array = JWK.I(1);
            array[0] = '.';
            return Path.GetExtension(path).TrimStart(array);
        }

        public string EB(string basePath, string path)
        {
            return PathUtils.RemoveParent(basePath, path);
        }

        public bool FB(string path)
        {
            bool result = Path.HasExtension(path);
            return result;
        }

        public string GB(string path, string extension)
        {
            return Path.ChangeExtension(path, extension);
        }

        public string HB(string path, string extension)
        {
            if (path == null)
            {
                return null;
            }
            if (extension == null || path.Length == 0)
            {
                return path;
            }
            if (extension.Length == 0 || extension[0] != '.')
            {
                path = path + StringTable.Get(10);
            }
            return path + extension;
        }

        public bool IB(string path)
        {
            bool result = Path.IsPathRooted(path);
            return result;
        }

        public bool JB(string path1, string path2)
        {
            return PathUtils.Equals(path1, path2);
        }

        public string KB(string path, char separator)
        {
            return PathUtils.I(path, separator);
        }

        public string MB(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                return path.Replace(this.QB, this.RB);
            }
            return path;
        }

        public char[] NB()
        {
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            return invalidFileNameChars;
        }

        public char[] OB()
        {
            char[] invalidPathChars = Path.GetInvalidPathChars();
            return invalidPathChars;
        }

        public char PB
        {
            get
            {
                char pathSeparator = Path.PathSeparator;
                return pathSeparator;
            }
        }

        public char QB
        {
            get
            {
                char altDirectorySeparatorChar = Path.AltDirectorySeparatorChar;
                return altDirectorySeparatorChar;
            }
        }

        public char RB
        {
            get
            {
                char directorySeparatorChar = Path.DirectorySeparatorChar;
                return directorySeparatorChar;
            }
        }

        public char SB
        {
            get
            {
                char volumeSeparatorChar = Path.VolumeSeparatorChar;
                return volumeSeparatorChar;
            }
        }
    }
}
