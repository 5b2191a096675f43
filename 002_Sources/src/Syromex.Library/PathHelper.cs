using System;
using System.IO;
using System.Text;

namespace Syromex.Library
{
	/// <include path='Docs/doc[@for="Syromex.Library.PathHelper"]/ClassSummary/*' file='..\CodeDoc\Doc.xml'/>
	public static class PathHelper
	{	
		public static readonly char AltDirectorySeparatorChar = '/';	// Alternate directory separator char
		public static readonly char DirectorySeparatorChar = '\\';		// Directory separator char
		public static readonly char VolumeSeparatorChar = ':';			// Volume separator char
		public static readonly char PathSeparator = ':';

		public static string GetFileName(string path) {
			if (path != null) {
				CheckInvalidPathChars(path);
				int length = path.Length;
				int index = length;
				while (--index >= 0) {
					char ch = path[index];
					if (ch == AltDirectorySeparatorChar || ch == DirectorySeparatorChar || ch == VolumeSeparatorChar) {
						return path.Substring(index + 1, length - index - 1);
					}
				}
			}
			return path;
		}

        public static string GetFileNameWithoutExtension(string path) {
			path = GetFileName(path);
			if (path == null) {
				return null;
			}
			int index = path.LastIndexOf('.');
			if (index == -1) {
				return path;
			}
			return path.Substring(0, index);
		}

        public static string GetDirectoryName(string path) {
			if (path != null) {
				CheckInvalidPathChars(path);
				int rootLength = GetRootLength(path);
				if (path.Length > rootLength) {
					int index = path.Length;
					if (index == rootLength) {
						return null;
					}
					while (index > rootLength && path[--index] != AltDirectorySeparatorChar && path[index] != DirectorySeparatorChar);
					return path.Substring(0, index);
				}
			}
			return null;
		}
	    
	    /// <include path='Docs/doc[@for="PathHelper.IsPathRooted(String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static bool IsPathRooted(string path) {
			if (path != null) {
				CheckInvalidPathChars(path);
				int length = path.Length;
				if ((length >= 1 && (path[0] == AltDirectorySeparatorChar || path[0] == DirectorySeparatorChar)) || (length >= 2 && path[1] == VolumeSeparatorChar)) {
					return true;
				}
			}
			return false;
		}

        public static string GetPathRoot(string path) {
			if (path == null) {
				return null;
			}
			return path.Substring(0, GetRootLength(path));
		}
		
		internal static int GetRootLength(string path) {
			CheckInvalidPathChars(path);
			int rootLength = 0;
			int length = path.Length;
			if (length >= 1) {
				if (IsDirectorySeparator(path[0])) {
					rootLength = 1;
					if (length >= 2) {
						if (IsDirectorySeparator(path[1])) {
							rootLength = 2;
							int separators = 2;
							while (rootLength < length && ((path[rootLength] != AltDirectorySeparatorChar && path[rootLength] != DirectorySeparatorChar) || --separators > 0)) {
								rootLength++;
							}
						}
					}
					return rootLength;
				}
			}
			if (length >= 2 && path[1] == VolumeSeparatorChar) {
				rootLength = 2;
				if (length >= 3) {
					if (IsDirectorySeparator(path[2])) {
						rootLength++;
					}
				}
			}
			return rootLength;
		}
		
		internal static bool IsDirectorySeparator(char ch) {
				return ch == AltDirectorySeparatorChar || ch == DirectorySeparatorChar;
		}
		
		
		/// <summary>Gets an extension that starts with a dot.</summary>
		public static string JoinWithDot(string extension) {
			return (extension != null && extension.StartsWith(".")) ? extension : "." + extension;
		}
		
		public static string GetExtensionName(string path) {
			string extension = GetExtension(path);
			char[] trimChars = new char[1];
			trimChars[0] = '.';
			return extension.TrimStart(trimChars);
		}

        public static string GetExtension(string path) {
			if (path == null) {
				return null;
			}
			CheckInvalidPathChars(path);
			int length = path.Length;
			int index = length;
			while (--index >= 0) {
				char ch = path[index];
				if (ch == '.') {
					if (index != length - 1) {
						return path.Substring(index, length - index);
					}
					return string.Empty;
				}
				if (ch == AltDirectorySeparatorChar || ch == DirectorySeparatorChar || ch == VolumeSeparatorChar) {
					break;
				}
			}
			return string.Empty;
		}
	    
	    /// <include path='Docs/doc[@for="PathHelper.ChangeExtension(String, String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static string ChangeExtension(string path, string extension) {
			if (path == null) {
				return null;
			}
			CheckInvalidPathChars(path);
			string result = path;
			int index = path.Length;
			while (--index >= 0) {
				char ch = path[index];
				if (ch == '.') {
					result = path.Substring(0, index);
					break;
				}
				if (ch == AltDirectorySeparatorChar || ch == DirectorySeparatorChar || ch == VolumeSeparatorChar) {
					break;
				}
			}
			if (extension == null || path.Length == 0) {
				return result;
			}
			if (extension.Length == 0 || extension[0] != '.') {
				result = result + StringTable.Get(10);
			}
			return result + extension;
		}
		
		public static string AppendExtension(string path, string extension) {
			if (path == null) {
				return null;
			}
			if (extension == null || path.Length == 0) {
				return path;
			}
			if (extension.Length == 0 || extension[0] != '.') {
				path = path + StringTable.Get(10);
			}
			return path + extension;
		}
	    
	    /// <include path='Docs/doc[@for="PathHelper.HasExtension(String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static bool HasExtension(string path) {
			if (path != null) {
				CheckInvalidPathChars(path);
				int index = path.Length;
				while (--index >= 0) {
					char ch = path[index];
					if (ch == '.') {
						return !(index == path.Length - 1);
					}
					if (ch == AltDirectorySeparatorChar || ch == DirectorySeparatorChar || ch == VolumeSeparatorChar) {
						break;
					}
				}
			}
			return false;
		}
	    
	    /// <include path='Docs/doc[@for="PathHelper.Combine(String, String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		/// <seealso cref="m:GetDirectoryName"/>
		/// <seealso cref="m:GetPathRoot"/>
		public static string Combine(string path1, string path2) {
			if (!string.IsNullOrEmpty(path1)) {
				if (!string.IsNullOrEmpty(path2)) {
					path1 = GetUnixPath(path1);
					path2 = GetUnixPath(path2);
					if (path1[path1.Length - 1] == '/') {
						if (path2[0] == '/') {
							return path1.Substring(0, path1.Length - 1) + path2;
						}
					}
					if (path1[path1.Length - 1] != '/' && path2[0] != '/') {
						return path1 + StringTable.Get(9450) + path2;
					}
					return path1 + path2;
				}
				return path1;
			}
			return path2;
		}
		
		public static string Combine(string path1, string path2, string path3) {
			return Combine(Combine(path1, path2), path3);
		}
		
		public static string Combine(params string[] paths) {
			if (paths.Length > 0) {
				string result = paths[0];
				for (int index = 1; index < paths.Length; index++) {
					result = Combine(result, paths[index]);
				}
				return result;
			}
			return string.Empty;
		}
	    
	    /// <include path='Docs/doc[@for="PathHelper.GetUnixPath(String)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static string GetUnixPath(string path) {
			if (!string.IsNullOrEmpty(path)) {
				return path.Replace('\\', '/');
			}
			return path;
		}
	    
	    /// <include path='Docs/doc[@for="PathHelper.MakeValidFileName(String, Char)"]/Method/*' file='..\CodeDoc\Doc.xml'/>
		public static string MakeValidFileName(string fileName, char replacement) {
			if (fileName == null) {
				return string.Empty;
			}
			StringBuilder builder = new StringBuilder(fileName.Length);
			char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
			char separator = DirectorySeparatorChar;
			char altSeparator = AltDirectorySeparatorChar;
			for (int index = 0; index < fileName.Length; index++) {
				char ch = fileName[index];
				if (ch == separator) {
					builder.Append(altSeparator);
				} else if (PathUtils.IsInvalid(ch, invalidChars)) {
					builder.Append(replacement);
				} else {
					builder.Append(ch);
				}
			}
			return builder.ToString();
		}

		internal static void CheckInvalidPathChars(string path)
		{

		}
		
		public static char[] GetInvalidPathChars() {
			return new char[1];
		}
		
		public static char[] GetInvalidFileNameChars() {
			char[] chars = new char[2];
			chars[1] = '/';
			return chars;
		}
	}
}
