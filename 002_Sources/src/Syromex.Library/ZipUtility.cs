using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ZALRELIN.Device;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace Syromex.Library
{
	public static class ZipUtility
	{
		private class NameMatcher
		{
			public string name;

			internal bool Matches(string candidate)
			{
				return string.Equals(candidate, this.name, StringComparison.CurrentCultureIgnoreCase);
			}
		}

		private class ExtractTask : AsyncTask
		{
			private UJL source;

			private EJL target;

			private string password;

			public ExtractTask(UJL source, EJL target, string password, SyncCompletedHandler completed, object state)
			{
				this.source = source;
				this.target = target;
				this.password = password;
			}

			protected override bool I(object state)
			{
				bool result = true;
				using (Stream stream = this.source.QF(FileOptions.RandomAccess))
				{
					using (LNN archive = new LNN(stream))
					{
						archive.BB = this.password;
						if (!this.target.FJ)
						{
							this.target.FF();
						}
						double totalSize = 0.0;
						IEnumerator enumerator = archive.GetEnumerator();
						try
						{
							while (enumerator.MoveNext())
							{
								KMN entry = (KMN)enumerator.Current;
								totalSize += entry.BB;
							}
						}
						finally
						{
							IDisposable disposable;
							if ((disposable = (enumerator as IDisposable)) != null)
							{
								disposable.Dispose();
							}
						}
						IEnumerator enumerator2 = archive.GetEnumerator();
						try
						{
							while (enumerator2.MoveNext())
							{
								KMN entry2 = (KMN)enumerator2.Current;
								using (Stream entryStream = archive.AB(entry2))
								{
									string entryName = entry2.I;
									if (!entry2.GB)
									{
										using (Stream output = ISK.I(this.target, entryName, FileOptions.SequentialScan))
										{
											if (entry2.BB > 0L)
											{
												result = this.UE(KSK.acj(entryStream, output, 262144), string.Empty, 0, entry2.BB / totalSize);
												if (!result)
												{
													break;
												}
											}
										}
									}
									else
									{
										ISK.I(this.target, entryName);
									}
								}
							}
						}
						finally
						{
							IDisposable disposable2;
							if ((disposable2 = (enumerator2 as IDisposable)) != null)
							{
								disposable2.Dispose();
							}
						}
					}
				}
				return result;
			}
		}

		public static void CompressFile(string sourcePath, string zipPath)
		{
			ZipUtility.CompressFile(sourcePath, zipPath, 6, null);
		}

		public static void CompressFiles(string[] files, string zipPath)
		{
			string directoryName = Path.GetDirectoryName(zipPath);
			if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			RKN crc = new RKN();
			BON zip = new BON(File.Create(zipPath));
			zip.Z(6);
			string[] array = files;
			for (int i = 0; i < array.Length; i++)
			{
				string file = array[i];
				if (File.Exists(file))
				{
					ZipUtility.AddFile(file, crc, zip);
				}
			}
			zip.I();
			zip.Close();
		}

		public static void CompressFile(string sourcePath, string zipPath, int level, ProgressChangedEventHandler progress)
		{
			if (!File.Exists(sourcePath))
			{
				throw new FileNotFoundException(StringTable.Get(17213) + sourcePath + StringTable.Get(17252));
			}
			FileStream input = new FileStream(sourcePath, FileMode.Open, FileAccess.Read);
			FileStream output = File.Create(zipPath);
			ZipUtility.CompressStream(input, output, Path.GetFileName(sourcePath), level, progress);
			input.Close();
			output.Close();
		}

		public static void CompressStream(Stream input, Stream output, string entryName, int level, ProgressChangedEventHandler progress)
		{
			long length = 0L;
			try
			{
				length = input.Length;
			}
			catch
			{
			}
			BON zip = new BON(output);
			KMN entry = new KMN(entryName);
			zip.Z(entry);
			zip.Z(level);
			byte[] buffer = new byte[1024];
			long written = 0L;
			while (true)
			{
				int read = input.Read(buffer, 0, buffer.Length);
				if (read <= 0)
				{
					break;
				}
				zip.Write(buffer, 0, read);
				written += (long)read;
				if (progress != null)
				{
					int percent = (length <= 0L) ? ((int)written) : ((int)((double)written / (double)length * 100.0));
					ProgressChangedEventArgs e = new ProgressChangedEventArgs(percent, null);
					progress(null, e);
				}
			}
			zip.I();
			zip.Close();
		}

		public static void CompressDirectory(string directory, string zipPath)
		{
			if (!Directory.Exists(directory))
			{
				throw new DirectoryNotFoundException(StringTable.Get(17327) + directory + StringTable.Get(17252));
			}
			string directoryName = Path.GetDirectoryName(zipPath);
			if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			RKN crc = new RKN();
			BON zip = new BON(File.Create(zipPath));
			zip.Z(6);
			char directorySeparatorChar = Path.DirectorySeparatorChar;
			directory = directory.Replace('/', directorySeparatorChar).TrimEnd(new char[]
			{
				directorySeparatorChar
			});
			int index = directory.LastIndexOf(directorySeparatorChar);
			string basePath = directory.Substring(0, index + 1);
			ZipUtility.AddDirectory(basePath, directory, crc, zip);
			zip.I();
			zip.Close();
		}

		private static void AddDirectory(string basePath, string directory, RKN crc, BON zip)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(directory);
			FileSystemInfo[] fileSystemInfos = directoryInfo.GetFileSystemInfos();
			FileSystemInfo[] array = fileSystemInfos;
			for (int i = 0; i < array.Length; i++)
			{
				FileSystemInfo fileSystemInfo = array[i];
				string path = Path.Combine(directory, fileSystemInfo.Name);
				if (Directory.Exists(path))
				{
					ZipUtility.AddDirectory(basePath, path, crc, zip);
				}
				else
				{
					ZipUtility.AddDirectoryFile(basePath, path, crc, zip);
				}
			}
		}

		private static void AddFile(string path, RKN crc, BON zip)
		{
			try
			{
				FileStream fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				byte[] data = new byte[checked((int)fileStream.Length)];
				fileStream.Read(data, 0, data.Length);
				KMN entry = new KMN(Path.GetFileName(path));
				entry.I = DateTime.Now;
				entry.BB = fileStream.Length;
				fileStream.Close();
				crc.Z();
				crc.AB(data);
				entry.DB = crc.I;
				zip.Z(entry);
				zip.Write(data, 0, data.Length);
			}
			catch
			{
			}
		}

		private static void AddDirectoryFile(string basePath, string path, RKN crc, BON zip)
		{
			FileStream fileStream = File.OpenRead(path);
			byte[] data = new byte[checked((int)fileStream.Length)];
			fileStream.Read(data, 0, data.Length);
			KMN entry = new KMN(path.Substring(basePath.Length));
			entry.I = DateTime.Now;
			entry.BB = fileStream.Length;
			fileStream.Close();
			crc.Z();
			crc.AB(data);
			entry.DB = crc.I;
			zip.Z(entry);
			zip.Write(data, 0, data.Length);
		}

		public static void Extract(string zipPath)
		{
			ZipUtility.Extract(zipPath, Path.GetDirectoryName(zipPath), null, null);
		}

		public static void Extract(string zipPath, ProgressChangedEventHandler progress)
		{
			ZipUtility.Extract(zipPath, Path.GetDirectoryName(zipPath), null, progress);
		}

		public static void ExtractEntry(string zipPath, string entryName, string targetDirectory)
		{
			if (string.IsNullOrEmpty(zipPath) || string.IsNullOrEmpty(entryName) || string.IsNullOrEmpty(targetDirectory))
			{
				return;
			}
			using (Stream stream = File.OpenRead(zipPath))
			{
				ZNN zip = new ZNN(stream);
				KMN entry;
				byte[] buffer = new byte[2048];
				while ((entry = zip.Z()) != null)
				{
					if (entryName.Equals(entry.I, StringComparison.InvariantCultureIgnoreCase) && entry.HB && ZipUtility.IsInside(targetDirectory, entry.I))
					{
						string directory = Path.Combine(targetDirectory, PathHelper.GetDirectoryName(entry.I));
						string fileName = PathHelper.GetFileName(entry.I);
						if (!Directory.Exists(directory))
						{
							Directory.CreateDirectory(directory);
						}
						if (!string.IsNullOrEmpty(fileName))
						{
							FileStream fileStream = File.Create(Path.Combine(targetDirectory, entry.I));
							while (true)
							{
								int read = zip.Read(buffer, 0, buffer.Length);
								if (read <= 0)
								{
									break;
								}
								fileStream.Write(buffer, 0, read);
							}
							fileStream.Close();
						}
						break;
					}
				}
				zip.Close();
			}
		}

		public static byte[] ReadEntry(string zipPath, string fileName)
		{
			if (string.IsNullOrEmpty(zipPath) || string.IsNullOrEmpty(fileName))
			{
				return null;
			}
			byte[] result = new byte[0];
			using (Stream stream = File.OpenRead(zipPath))
			{
				ZNN zip = new ZNN(stream);
				KMN entry;
				byte[] buffer = new byte[2048];
				while ((entry = zip.Z()) != null)
				{
					if (fileName.Equals(Path.GetFileName(entry.I), StringComparison.InvariantCultureIgnoreCase) && entry.HB)
					{
						using (MemoryStream memoryStream = new MemoryStream(10000))
						{
							while (true)
							{
								int read = zip.Read(buffer, 0, buffer.Length);
								if (read <= 0)
								{
									break;
								}
								memoryStream.Write(buffer, 0, read);
							}
							result = memoryStream.ToArray();
							break;
						}
					}
				}
				zip.Close();
			}
			return result;
		}

		public static bool Extract(string zipPath, string targetDirectory, string password, ProgressChangedEventHandler progress)
		{
			bool result;
			using (Stream stream = File.OpenRead(zipPath))
			{
				result = ZipUtility.Extract(stream, targetDirectory, password, progress);
			}
			return result;
		}

		public static bool Extract(Stream input, string targetDirectory, string password, ProgressChangedEventHandler progress)
		{
			if (input == null || string.IsNullOrEmpty(targetDirectory))
			{
				return false;
			}
			bool result = true;
			using (LNN archive = new LNN(input))
			{
				archive.BB = password;
				IEnumerator enumerator = archive.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						KMN entry = enumerator.Current as KMN;
						if (!ZipUtility.IsInside(targetDirectory, entry.I))
						{
							result = false;
							continue;
						}
						if (entry.GB)
						{
							DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(targetDirectory, entry.I));
							if (!directoryInfo.Exists)
							{
								directoryInfo.Create();
							}
						}
						else
						{
							FileInfo fileInfo = new FileInfo(Path.Combine(targetDirectory, entry.I));
							if (!fileInfo.Directory.Exists)
							{
								fileInfo.Directory.Create();
							}
							using (Stream entryStream = archive.AB(entry))
							{
								using (Stream output = fileInfo.Create())
								{
									long length = 0L;
									try
									{
										length = entryStream.Length;
									}
									catch (Exception)
									{
									}
									byte[] buffer = new byte[8196];
									int read;
									int lastPercent = 0;
									long written = 0L;
									while ((read = entryStream.Read(buffer, 0, buffer.Length)) > 0)
									{
										written += (long)read;
										output.Write(buffer, 0, read);
										if (progress != null && length > 0L)
										{
											int percent = (int)((double)written / (double)length * 100.0);
											if (percent > lastPercent)
											{
												lastPercent = percent;
												ProgressChangedEventArgs e = new ProgressChangedEventArgs(lastPercent, null);
												progress(null, e);
											}
										}
									}
									if (length > 0L)
									{
										result &= (written == length);
									}
									else
									{
										result &= (written > 0L);
									}
								}
							}
						}
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
			}
			return result;
		}

		public static void ExtractFiles(string zipPath, string[] names, string targetDirectory, string password, ProgressChangedEventHandler progress)
		{
			using (LNN archive = new LNN(zipPath))
			{
				archive.BB = password;
				IEnumerator enumerator = archive.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						KMN entry = enumerator.Current as KMN;
						if (entry.HB)
						{
							if (ZipUtility.ContainsName(entry.I, names))
							{
								using (Stream stream = archive.AB(entry))
								{
									string fileName = Path.GetFileName(entry.I);
									KSK.I(stream, Path.Combine(targetDirectory, fileName), 81920);
								}
							}
						}
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
			}
		}

		public static Stream OpenEntry(Stream input, string entryName)
		{
			LNN archive = new LNN(input);
			int index = archive.AB(entryName, true);
			if (index >= 0)
			{
				return archive.AB((long)index);
			}
			throw new FileNotFoundException(string.Empty, entryName);
		}

		private static bool IsInside(string targetDirectory, string entryName)
		{
			string root = Path.GetFullPath(targetDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(Path.Combine(targetDirectory, entryName)).StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		private static bool ContainsName(string name, string[] names)
		{
			return Array.Exists<string>(names, new Predicate<string>(new ZipUtility.NameMatcher
			{
				name = name
			}.Matches));
		}

		public static AsyncTask CreateExtractTask(string zipPath, string targetDirectory, string password)
		{
			return ZipUtility.CreateExtractTask(new OSK(zipPath), new FNK(targetDirectory), password);
		}

		public static AsyncTask CreateExtractTask(UJL source, EJL target, string password)
		{
			ZipUtility.ExtractTask result = new ZipUtility.ExtractTask(source, target, password, null, MXK.I);
			return result;
		}
	}
}
