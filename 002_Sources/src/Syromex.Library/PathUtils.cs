using System;
using System.IO;
namespace Syromex.Library {
    public static class PathUtils {
        /// <summary>
        ///  Compare two paths and determine whether they are equals. Case insensitive.
        /// </summary>
        /// <param name="path1">First path</param>
        /// <param name="path2">Second path</param>
        /// <returns>True if both are equal, False otherwise</returns>
        public static bool Equals(string path1, string path2) {
            // parameters must not be empty
            if (!string.IsNullOrEmpty(path1) && !string.IsNullOrEmpty(path2)) {
                // directly compare
                if (string.Equals(path1, path2, System.StringComparison.CurrentCultureIgnoreCase)) {
                    return true;
                }
                // Of course, we need to remove "back slash" at the end of path
                int iDiff = path1.Length - path2.Length;
                //path1 has more chars than path2
                if (iDiff == 1) {
                    if (path1[path1.Length - 1] == System.IO.Path.DirectorySeparatorChar) {
                        return string.Compare(path1, 0, path2, 0, path2.Length, true) == 0;
                    }
                }
                // path2 has more chars than path1
                else if (iDiff == -1) {
                    if (path2[path2.Length - 1] == System.IO.Path.DirectorySeparatorChar) {
                        return string.Compare(path1, 0, path2, 0, path1.Length, true) == 0;
                    }
                }
            }
            return false;
        }
        /// <summary>
        ///  Concatenates two path strings.
        /// </summary>
        /// <param name="path1">The first path to concatenate</param>
        /// <param name="path2">The second path to concatenate</param>
        /// <returns>Returns the concatenated path of path1 and path2</returns>
        public static string Combine(string path1, string path2) {
            return System.IO.Path.Combine(path1, path2);
        }
        /// <summary>
        ///  Concatenates three path strings.
        /// </summary>
        /// <param name="path1">The first path to concatenate</param>
        /// <param name="path2">The second path to concatenate</param>
        /// <param name="path3">The third path to concatenate</param>
        /// <returns>Returns the concatenated path of path1 and path2 and path3</returns>
        public static string Combine(string path1, string path2, string path3) {
            return System.IO.Path.Combine(System.IO.Path.Combine(path1, path2), path3);
        }
        /// <summary>
        ///  Concatenates four path strings.
        /// </summary>
        /// <param name="path1">The first path to concatenate</param>
        /// <param name="path2">The second path to concatenate</param>
        /// <param name="path3">The third path to concatenate</param>
        /// <param name="path4">The fourth path to concatenate</param>
        /// <returns>Returns the concatenated path of path1 and path2 and path3 and path4</returns>
        public static string Combine(string path1, string path2, string path3, string path4) {
            return System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(path1, path2), path3), path4);
        }
        /// <summary>
        ///  Concatenates five path strings.
        /// </summary>
        /// <param name="path1">The first path to concatenate</param>
        /// <param name="path2">The second path to concatenate</param>
        /// <param name="path3">The third path to concatenate</param>
        /// <param name="path4">The fourth path to concatenate</param>
        /// <param name="path5">The fifth path to concatenate</param>
        /// <returns>Returns the concatenated path of path1 and path2 and path3 and path4 and path5</returns>
        public static string Combine(string path1, string path2, string path3, string path4, string path5) {
            return System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(path1, path2), path3), path4), path5);
        }
        /// <summary>
        ///  Concatenates multiple path strings.
        /// </summary>
        /// <param name="paths">A group of path</param>
        /// <returns>Returns the concatenated path of all path string</returns>
        public static string Combine(params string[] paths) {
            if (paths.Length > 0) {
                // get the first element
                string startPath = paths[0];
                // for the others, we combine them to form a single string
                for (int i = 1; i < paths.Length; ++i) {
                    startPath = System.IO.Path.Combine(startPath, paths[i]);
                }
                return startPath;
            }
            return string.Empty;
        }
        /// <summary>
        ///  Removes a parent path from specified path.
        /// </summary>
        /// <param name="path1">A parent path</param>
        /// <param name="path2">A subject path</param>
        /// <returns>Returns path2 without parent path at the beginning, or the same value as "path2" otherwise</returns>
        public static string RemoveParent(string path1, string path2) {
            if (string.IsNullOrEmpty(path1) == false) {
                if ((string.IsNullOrEmpty(path2) == false) && path2.StartsWith(path1, System.StringComparison.OrdinalIgnoreCase)) {
                    if ((path2.Length > path1.Length)) {
                        char DirSep = path2[path1.Length];
                        if ((DirSep == System.IO.Path.DirectorySeparatorChar) || (DirSep == System.IO.Path.AltDirectorySeparatorChar))
                            return path2.Substring(path1.Length + 1).Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);
                        else if ((path1[path1.Length - 1] == System.IO.Path.DirectorySeparatorChar) || (path1[path1.Length - 1] == System.IO.Path.AltDirectorySeparatorChar))
                            return path2.Substring(path1.Length).Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);
                    }
                    else {
                        return string.Empty;
                    }
                }
            }
            return path2;
        }
        /// <summary>
        ///  Tests whether the file, directory, drive name contains any invalid characters or not.
        /// </summary>
        /// <param name="name">The name of file, directory or drive to test</param>
        /// <returns>
        ///  0. True if name is null or contains any invalid character.
        ///  1. False otherwise
        /// </returns>
        public static bool HasInvalidChars(string name) {
            if (name == null) return true;
            return name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0;
        }
        /// <summary>
        ///  Checks a meta string, in case this string is not encoded using Unicode encoding, Unicode character will be
        ///  transliterated to Latin character. This can be verified by checking whether the target string contains any questions mark or not.
        /// </summary>
        /// <param name="name">A skeleton string which is Unicode encoded and will be used to check whether Unicode character can be 
        ///  used for any file or directory name</param>
        /// <returns>
        ///  0. Return true if the string converted to the default encoding contains a question mark.
        ///  1. Return false otherwise.
        /// </returns>
        public static bool EncodingSupport(string name) {
            string tmp = System.Text.Encoding.Default.GetString(System.Text.Encoding.Convert(System.Text.Encoding.Unicode, System.Text.Encoding.Default, System.Text.Encoding.Unicode.GetBytes(name)));
            return tmp.IndexOf('?') >= 0;
        }
        /// <summary>
        ///  Replaces all kinds of invalid character with a valid character.
        /// </summary>
        /// <param name="name">A file or directory name to replace</param>
        /// <param name="c">A valid character as a replacement for an invalid character</param>
        /// <returns>A string will replaces all invalid character with a valid character</returns>
        public static string CorrectName(string name, char c) {
            if (name == null) return string.Empty;
            System.Text.StringBuilder sbCorrect = new System.Text.StringBuilder(name.Length);
            char[] InvChr = System.IO.Path.GetInvalidFileNameChars();
            for (int i = 0; i < name.Length; ++i) {
                char t = name[i];
                if (PathUtils.IsInvalid(t, InvChr)) sbCorrect.Append(c);
                else sbCorrect.Append(t);
            }
            return sbCorrect.ToString();
        }
        /// <summary>
        ///  Replaces all kinds of invalid character with a white-space.
        /// </summary>
        /// <param name="name">A file or directory name to replace</param>
        /// <returns>A string will replaces all invalid character with a white-space</returns>
        public static string CorrectName(string name) {
            return PathUtils.CorrectName(name, ' ');
        }
        internal static bool IsInvalid(char c, char[] InvChr) {
            foreach (char t in InvChr) {
                if (c == t) return true;
            }
            return false;
        }
        /// <summary>
        ///  Creates a file in a directory and returns a full path & name to the created object.
        /// </summary>
        /// <param name="prefix">User specified file name to find</param>
        /// <param name="ext">Extension of file to create</param>
        /// <param name="path">A path to create file in</param>
        /// <returns>Returns the string of file path with new created file name</returns>
        public static string CreateFile(string prefix, string ext, string path) {
            string tPath = string.Empty;
            if (string.IsNullOrEmpty(path)) path = System.IO.Path.GetTempPath();
            if (!System.IO.Directory.Exists(path)) {
                System.IO.Directory.CreateDirectory(path);
            }
            string uidBase = System.Guid.NewGuid().ToString();
            tPath = string.Concat(prefix, uidBase);
            tPath = System.IO.Path.ChangeExtension(tPath, ext);
            tPath = System.IO.Path.Combine(path, tPath);
            System.IO.FileInfo finfo = new System.IO.FileInfo(tPath);
            using (System.IO.FileStream fs = finfo.Create()) {
                fs.Close();
            }
            return tPath;
        }
        /// <summary>
        ///  Checks allowed extension for a file before proceeding any operation on it
        /// </summary>
        /// <param name="extList">A group of extension for checking</param>
        /// <param name="fileExt">A specified extension</param>
        /// <returns>True if fileExt is allowed for proceeding operation, False otherwise</returns>
        public static bool IsAllowedExtension(string[] extList, string fileExt) {
            if (extList != null) {
                fileExt = PathHelper.JoinWithDot(fileExt).TrimStart('.').ToLower();
                return System.Array.Exists(extList, (nestedSubExt) => { return PathUtils.CheckExt(nestedSubExt, fileExt); });
            }
            return true;
        }
        private static bool CheckExt(string ext, string fileExt) {
            if (string.Equals(ext, SystemConstants.ASTERISK_SIGN) == true) return true;
            return string.Equals(ext, fileExt, System.StringComparison.CurrentCultureIgnoreCase);
        }
        /// <summary>
        ///  Checks allowed file name for a file before proceeding any operation on it
        /// </summary>
        /// <param name="fileList">A group of file names for checking</param>
        /// <param name="fileName">A specified file name</param>
        /// <returns>True if fileName is allowed for proceeding operation, False otherwise</returns>
        public static bool IsAllowedName(string[] fileList, string fileName) {
            return System.Array.Exists(fileList, (subFileName) => { return PathUtils.CheckExt(subFileName, fileName); });
        }
    }
}
