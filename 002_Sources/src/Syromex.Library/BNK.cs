/*
 * Wraps one file's FileInfo, fixed at construction, and exposes its name, paths, extension, size,
 * timestamps and attributes through properties that read or write that object. FileInfo caches
 * metadata after its first read, so values can be stale until DF calls Refresh. The parent
 * directory is wrapped in a new FNK on each read, and IAB, UB and both explicit interface
 * properties all route through it. QF opens the file for shared reading and YGB copies it
 * elsewhere.
 */
using System;
using System.IO;

namespace Syromex.Library
{
    public abstract class BNK : DisposableRemoteObject, HJL, PJL, JJL, LJL, OJL, KJL, UJL
    {
        /// <summary>
        /// Read by every member below; never reassigned after construction.
        /// </summary>
        protected FileInfo ge;

        public BNK(FileInfo file)
        {
            this.ge = file;
        }

        /// <summary>
        /// A relative path is resolved against the process's current directory when the FileInfo is
        /// created.
        /// </summary>
        public BNK(string path)
        {
            this.ge = new FileInfo(path);
        }

        public override string ToString()
        {
            FileInfo fileInfo = this.ge;
            return fileInfo.ToString();
        }

        public string BE
        {
            get
            {
                FileInfo fileInfo = this.ge;
                return fileInfo.Name;
            }
        }

        public string SG
        {
            get
            {
                FileInfo fileInfo = this.ge;
                return fileInfo.FullName;
            }
        }

        /// <summary>
        /// Returns the same full path as SG.
        /// </summary>
        public string GZ
        {
            get
            {
                FileInfo fileInfo = this.ge;
                return fileInfo.FullName;
            }
        }

        public string MB
        {
            get
            {
                // Extension keeps its leading dot, so "report.txt" gives ".txt", which the trim
                // turns into "txt"; a file with no extension gives an empty string.
                string extension = this.ge.Extension;
                char[] array = JWK.I(1);
                // Slot 0 is set to a dot so TrimStart strips the leading dot.
                array[0] = '.';
                return extension.TrimStart(array);
            }
        }

        public long GAB
        {
            get
            {
                FileInfo fileInfo = this.ge;
                // FileInfo.Length throws FileNotFoundException when the file does not exist.
                return fileInfo.Length;
            }
        }

        public string NB
        {
            get
            {
                return HQK.Z(this.ge.Extension);
            }
        }

        public DateTime HZ
        {
            get
            {
                FileInfo fileInfo = this.ge;
                return fileInfo.CreationTime;
            }
            set
            {
                // Each setter writes straight to the file system and throws if the file is
                // missing.
                this.ge.CreationTime = value;
            }
        }

        public DateTime IZ
        {
            get
            {
                FileInfo fileInfo = this.ge;
                return fileInfo.LastWriteTime;
            }
            set
            {
                this.ge.LastWriteTime = value;
            }
        }

        public DateTime JZ
        {
            get
            {
                FileInfo fileInfo = this.ge;
                return fileInfo.LastAccessTime;
            }
            set
            {
                this.ge.LastAccessTime = value;
            }
        }

        public FileAttributes OB
        {
            get
            {
                FileInfo fileInfo = this.ge;
                return fileInfo.Attributes;
            }
            set
            {
                this.ge.Attributes = value;
            }
        }

        public bool FJ
        {
            get
            {
                FileInfo fileInfo = this.ge;
                return fileInfo.Exists;
            }
        }

        public bool LZ
        {
            get
            {
                // Always false for this type.
                return false;
            }
        }

        public bool JAB
        {
            get
            {
                FileInfo fileInfo = this.ge;
                return fileInfo.IsReadOnly;
            }
        }

        public NJL KZ
        {
            get
            {
                return NJL.File;
            }
        }

        public FNK IAB
        {
            get
            {
                DirectoryInfo directory = this.ge.Directory;
                // A new FNK is built on every read, so two reads give distinct objects over the
                // same directory.
                return new FNK(directory);
            }
        }

        /// <summary>
        /// Explicit interface forms return the same FNK as IAB, typed as AJL.
        /// </summary>
        AJL PJL.IAB
        {
            get
            {
                FNK fnk = this.IAB;
                return fnk;
            }
        }

        AJL HJL.UB
        {
            get
            {
                FNK fnk = this.IAB;
                return fnk;
            }
        }

        public FNK UB
        {
            get
            {
                FNK fnk = this.IAB;
                return fnk;
            }
        }

        public RJL QE
        {
            get
            {
                return INK.gf;
            }
        }

        public void DF()
        {
            FileInfo fileInfo = this.ge;
            fileInfo.Refresh();
        }

        public virtual Stream QF(FileOptions options)
        {
            FileInfo fileInfo = this.ge;
            // Opens an existing file read-only while letting other handles read and write it;
            // throws if the file is missing. Subclasses may override this.
            return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        internal void YGB(string destination, bool overwrite)
        {
            FileInfo fileInfo;
            // With overwrite false an existing destination raises IOException; this object keeps
            // pointing at the source file.
            fileInfo = this.ge.CopyTo(destination, overwrite);
        }
    }
}
