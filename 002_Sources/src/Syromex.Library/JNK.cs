using System;
using System.IO;

namespace Syromex.Library
{
    public sealed class JNK : RJL
    {
        public JNK()
        {
        }

        public static readonly JNK gg = new JNK();

        public string I(string path1, string path2)
        {
            return PathHelper.Combine(path1, path2);
        }

        public string I(string path1, string path2, string path3)
        {
            return PathHelper.Combine(path1, path2, path3);
        }

        public string I(params string[] paths)
        {
            return PathHelper.Combine(paths);
        }

        public string Z(string path)
        {
            string result = PathHelper.GetDirectoryName(path);
            return result;
        }

        public string AB(string path)
        {
            string result = PathHelper.GetFileName(path);
            return result;
        }

        public string BB(string path)
        {
            string text = PathHelper.GetFileNameWithoutExtension(path);
            return text;
        }

        public string CB(string path)
        {
            string text = PathHelper.GetExtension(path);
            return text;
        }

        public string DB(string path)
        {
            string text = PathHelper.GetExtensionName(path);
            return text;
        }

        public string EB(string basePath, string path)
        {
            if (!string.IsNullOrEmpty(basePath) && !string.IsNullOrEmpty(path) && path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                if (path.Length <= basePath.Length)
                {
                    return string.Empty;
                }
                char c = path[basePath.Length];
                if (c == '/' || c == '\\')
                {
                    return path.Substring(basePath.Length + 1).Replace('\\', '/');
                }
                if (basePath.EndsWith("/") || basePath.EndsWith("\\"))
                    return path.Substring(basePath.Length).Replace('\\', '/');
            }
            return path;
        }

        public bool FB(string path)
        {
            bool result = PathHelper.HasExtension(path);
            return result;
        }

        public string GB(string path, string extension)
        {
            return PathHelper.ChangeExtension(path, extension);
        }

        public string HB(string path, string extension)
        {
            return PathHelper.AppendExtension(path, extension);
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
            return PathHelper.MakeValidFileName(path, separator);
        }

        public string LB(string path, char separator)
        {
            return PathHelper.Z(path, separator);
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
            char[] invalidFileNameChars = PathHelper.GetInvalidFileNameChars();
            return invalidFileNameChars;
        }

        public char[] OB()
        {
            char[] invalidPathChars = PathHelper.GetInvalidPathChars();
            return invalidPathChars;
        }

        public char PB
        {
            get
            {
                char jn = PathHelper.PathSeparator;
                return jn;
            }
        }

        public char QB
        {
            get
            {
                return '\\';
            }
        }

        public char RB
        {
            get
            {
                return '/';
            }
        }

        public char SB
        {
            get
            {
                char jm = PathHelper.VolumeSeparatorChar;
                return jm;
            }
        }
    }
}
