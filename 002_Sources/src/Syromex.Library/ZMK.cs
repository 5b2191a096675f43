/*
 * Abstract base for directory entries built on the System.IO.DirectoryInfo held in I. Properties
 * pass through to that DirectoryInfo. The methods list children, probe and build child paths, and
 * delete or create the directory, wrapping files as HNK and directories as FNK. DirectoryInfo
 * caches what it reads, so existence, timestamps and attributes may be stale until DF refreshes
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Syromex.Library
{
    public abstract class ZMK : DisposableRemoteObject, AJL, GJL, PJL, JJL, LJL, OJL
    {
        protected DirectoryInfo I;

        public ZMK(DirectoryInfo directory)
        {
            this.I = directory;
        }

        /// <summary>
        /// Missing directories are accepted; nothing is checked or created here.
        /// </summary>
        public ZMK(string path)
        {
            this.I = new DirectoryInfo(path);
        }

        public override string ToString()
        {
            return I.ToString();
        }

        /// <summary>
        /// Builds an ANK from the name of the root, e.g. a directory at C:\data yields the drive
        /// "C:\".
        /// </summary>
        public FJL ZGB
        {
            get
            {
                return new ANK(I.Root.Name);
            }
        }

        public string BE
        {
            get
            {
                return I.Name;
            }
        }

        public string SG
        {
            get
            {
                return I.FullName;
            }
        }

        /// <summary>
        /// Returns the same full path as SG.
        /// </summary>
        public string GZ
        {
            get
            {
                return I.FullName;
            }
        }

        public string MB
        {
            get
            {
                // Drops the leading dot of the extension, e.g. a directory named backup.old gives
                // "old"; a name without a dot gives an empty string.
                return I.Extension.TrimStart(new char[] { '.' });
            }
        }

        public DateTime HZ
        {
            get
            {
                return I.CreationTime;
            }
            // These setters write the value to the directory on disk at once and can throw if it
            // does not exist.
            set
            {
                I.CreationTime = value;
            }
        }

        public DateTime IZ
        {
            get
            {
                return I.LastWriteTime;
            }
            set
            {
                I.LastWriteTime = value;
            }
        }

        public DateTime JZ
        {
            get
            {
                return I.LastAccessTime;
            }
            set
            {
                I.LastAccessTime = value;
            }
        }

        public FileAttributes OB
        {
            get
            {
                return I.Attributes;
            }
            set
            {
                I.Attributes = value;
            }
        }

        public bool FJ
        {
            get
            {
                return this.I.Exists;
            }
        }

        /// <summary>
        /// Always false for directory entries.
        /// </summary>
        public bool LZ
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// NJL.W is the value LF returns for an existing directory and the kind MF uses to build an
        /// FNK.
        /// </summary>
        public NJL KZ
        {
            get
            {
                return NJL.W;
            }
        }

        /// <summary>
        /// Explicit PJL implementation, so PJL callers get the parent as an AJL while direct
        /// callers get the FNK.
        /// </summary>
        AJL PJL.IAB
        {
            get { return this.IAB; }
        }

        public FNK IAB
        {
            // A new FNK is built on each read; for a root directory Parent is null, so the FNK
            // receives null.
            get { return new FNK(this.I.Parent); }
        }

        public RJL QE
        {
            get { return INK.gf; }
        }

        /// <summary>
        /// Reloads the cached DirectoryInfo state, so later reads of FJ, timestamps and attributes
        /// see current values.
        /// </summary>
        public void DF()
        {
            this.I.Refresh();
        }

        /// <summary>
        /// Matches only files directly inside this directory against the wildcard pattern and wraps
        /// each one as an HNK. No match gives an empty list, and a missing directory makes GetFiles
        /// throw DirectoryNotFoundException.
        /// </summary>
        public System.Collections.Generic.ICollection<HJL> JK(string searchPattern)
        {
            System.IO.FileInfo[] files = this.I.GetFiles(searchPattern);

            List<HJL> llFiles = new List<HJL>(files.Length);

            foreach (System.IO.FileInfo file in files)
            {
                llFiles.Add((HJL)new HNK(file));
            }

            return llFiles;
        }

        /// <summary>
        /// Same as JK, but for subdirectories, each wrapped as an FNK.
        /// </summary>
        public System.Collections.Generic.ICollection<AJL> KK(string searchPattern)
        {
            System.IO.DirectoryInfo[] directories = this.I.GetDirectories(searchPattern);

            List<AJL> llDirectories = new List<AJL>(directories.Length);

            foreach (System.IO.DirectoryInfo directory in directories)
            {
                llDirectories.Add((AJL)new FNK(directory));
            }

            return llDirectories;
        }

        /// <summary>
        /// Returns NJL.Z for an existing file, NJL.W for an existing directory, and NJL.AB for a
        /// null or empty path or when neither exists. A rooted relativePath makes Path.Combine
        /// return it unchanged, so the lookup can leave this directory.
        /// </summary>
        public NJL LF(string relativePath)
        {
            if (!String.IsNullOrEmpty(relativePath))
            {
                string fullPath = System.IO.Path.Combine(this.I.FullName, relativePath);

                if (System.IO.File.Exists(fullPath))
                    return NJL.Z;
                else if (System.IO.Directory.Exists(fullPath))
                    return NJL.W;
            }

            return NJL.AB;
        }

        /// <summary>
        /// Unlike LF, a null path throws here, while an empty path returns null. Existing entries
        /// are wrapped by their real type. For a missing path, kind NJL.W yields an FNK and any
        /// other kind yields an HNK; nothing is created on disk.
        /// </summary>
        public PJL MF(string relativePath, NJL kind)
        {
            if (relativePath == null)
                throw new ArgumentNullException("relativePath");

            if (!String.IsNullOrEmpty(relativePath))
            {
                string fullPath = System.IO.Path.Combine(this.I.FullName, relativePath);

                if (System.IO.File.Exists(fullPath))
                {
                    return new HNK(fullPath);
                }
                else if (System.IO.Directory.Exists(fullPath))
                {
                    return new FNK(fullPath);
                }
                else if (kind == NJL.W)
                {
                    return new FNK(fullPath);
                }
                else
                {
                    return new HNK(fullPath);
                }
            }

            return null;
        }

        /// <summary>
        /// Lists the children once and filters them by BJL flags: directories are kept only when
        /// the BJL.Z bit is set, and files when BJL.W or BJL.AB is set. For example, a filter with
        /// only BJL.W set returns only files.
        /// </summary>
        public System.Collections.Generic.ICollection<PJL> SE(BJL filter)
        {
            System.IO.FileSystemInfo[] systems = this.I.GetFileSystemInfos();

            List<PJL> ents = new List<PJL>(systems.Length);

            foreach (System.IO.FileSystemInfo system in systems)
            {
                System.IO.DirectoryInfo directory =
                    (system as System.IO.DirectoryInfo);

                if (directory != null)
                {
                    if ((int)(filter & BJL.Z) == (int)BJL.Z)
                        ents.Add((PJL)new FNK(directory));
                }
                else if ((int)(filter & (BJL.W | BJL.AB)) > 0)
                {
                    System.IO.FileInfo file =
                        (system as System.IO.FileInfo);

                    if (file != null)
                        ents.Add((PJL)new HNK(file));
                }
            }

            return ents;
        }

        /// <summary>
        /// Deletes the directory and everything in it. The overload with a flag leaves that choice
        /// to the caller, and Delete(false) throws IOException when the directory is not empty.
        /// </summary>
        public virtual void GF()
        {
            this.I.Delete(true);
        }

        public virtual void GF(bool recursive)
        {
            this.I.Delete(recursive);
        }

        /// <summary>
        /// Creates the directory together with any missing parents; nothing happens if it already
        /// exists.
        /// </summary>
        public virtual void FF()
        {
            this.I.Create();
        }

        /// <summary>
        /// Builds an FNK for a child path without creating it. Alternate separators are first
        /// turned into the platform separator, e.g. "a/b" becomes "a\b" on Windows. A null or empty
        /// name throws ArgumentNullException.
        /// </summary>
        public AJL HF(string dirName)
        {
            if (String.IsNullOrEmpty(dirName))
                throw new ArgumentNullException("dirName");

            return new FNK(System.IO.Path.Combine(this.SG,
                dirName.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar)));
        }

        /// <summary>
        /// Same as HF, but returns an HNK for a file path; the file is not created.
        /// </summary>
        public HJL IF(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            return new HNK(System.IO.Path.Combine(this.SG,
                fileName.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar)));
        }
    }
}
