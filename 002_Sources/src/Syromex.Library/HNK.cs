using System;
using System.IO;

namespace Syromex.Library
{
    public class HNK : BNK, IJL, JJL, PJL, MJL, HJL, YIL, LJL, KJL, UJL, OJL, QJL
    {
        public HNK(FileInfo file) : base(file)
        {
        }

        public HNK(string path) : base(path)
        {
        }

        public virtual void GF()
        {
            if (this.ge.Exists)
            {
                this.ge.Delete();
            }
        }

        public EJL IAB
        {
            get
            {
                EJL eJL = new FNK(this.ge.Directory);
                return eJL;
            }
        }

        public virtual Stream FF(FileOptions options)
        {
            if (!this.ge.Directory.Exists)
            {
                this.ge.Directory.Create();
            }
            return this.ge.Create();
        }

        public virtual Stream EB(ZIL kind, FileOptions options)
        {
            if (kind == ZIL.Create || kind == ZIL.Write)
            {
                if (!this.ge.Directory.Exists)
                {
                    this.ge.Directory.Create();
                }
            }
            FileMode mode;
            FileAccess access;
            FileShare share = FileShare.None;
            switch (kind)
            {
            case ZIL.Create:
                mode = FileMode.Create;
                access = FileAccess.ReadWrite;
                share = FileShare.None;
                break;
            case ZIL.Write:
                mode = FileMode.OpenOrCreate;
                access = FileAccess.ReadWrite;
                share = FileShare.Read;
                break;
            case ZIL.Read:
                mode = FileMode.OpenOrCreate;
                access = FileAccess.Read;
                break;
            default:
                throw new ArgumentException(StringTable.Get(6329));
            }
            return this.ge.Open(mode, access, share);
        }

        internal void PF(string destination)
        {
            this.ge.MoveTo(destination);
        }
    }
}
