using System.IO;

namespace Syromex.Library
{
    public class GNK : ANK, FJL
    {
        public GNK(string name) : base(new DriveInfo(name))
        {
        }

        public GNK(DriveInfo drive) : base(drive)
        {
        }

        public AJL I
        {
            get
            {
                return new FNK(this.gd.RootDirectory);
            }
        }
    }
}
