using System;
using System.IO;

namespace Syromex.Library
{
    public class FNK : ZMK, EJL, AJL, PJL, JJL, LJL, OJL, CJL, DJL, MJL, QJL
    {
        public FNK(DirectoryInfo directory) : base(directory)
        {
        }

        public FNK(string path) : base(path)
        {
        }

        public EJL HF(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(StringTable.Get(6285));
            }
            return new FNK(Path.Combine(this.SG, name.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)));
        }

        public IJL IF(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(StringTable.Get(6312));
            }
            return new HNK(Path.Combine(this.SG, name.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)));
        }

        internal void PF(string destination)
        {
            this.I.MoveTo(destination);
        }

        EJL QJL.IAB
        {
            get
            {
                FNK fnk = this.IAB;
                return fnk;
            }
        }
    }
}
