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
            return RPK.AB(path1, path2);
        }

        public string I(string path1, string path2, string path3)
        {
            return RPK.EB(path1, path2, path3);
        }

        public string I(params string[] paths)
        {
            return RPK.I(paths);
        }

        public string Z(string path)
        {
            string result = RPK.AB(path);
            return result;
        }

        public string AB(string path)
        {
            string result = RPK.I(path);
            return result;
        }

        public string BB(string path)
        {
            string text = RPK.Z(path);
            return text;
        }

        public string CB(string path)
        {
            string text = RPK.DB(path);
            return text;
        }

        public string DB(string path)
        {
            string text = RPK.CB(path);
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
            bool result = RPK.zn(path);
            return result;
        }

        public string GB(string path, string extension)
        {
            return RPK.I(path, extension);
        }

        public string HB(string path, string extension)
        {
            return RPK.Z(path, extension);
        }

        public bool IB(string path)
        {
            bool result = Path.IsPathRooted(path);
            return result;
        }

        public bool JB(string path1, string path2)
        {
            return PathUtils.I(path1, path2);
        }

        public string KB(string path, char separator)
        {
            return RPK.I(path, separator);
        }

        public string LB(string path, char separator)
        {
            return RPK.Z(path, separator);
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
            char[] invalidFileNameChars = RPK.Z();
            return invalidFileNameChars;
        }

        public char[] OB()
        {
            char[] invalidPathChars = RPK.I();
            return invalidPathChars;
        }

        public char PB
        {
            get
            {
                char jn = RPK.jn;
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
                char jm = RPK.jm;
                return jm;
            }
        }
    }
}
