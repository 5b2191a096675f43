/*
 * Adds no members to FNK; both constructors pass their argument straight to it.
 */
namespace Syromex.Library
{
    public class UMK : FNK
    {
        public UMK(System.IO.DirectoryInfo directory)
            : base(directory)
        {
        }

        public UMK(string path)
            : base(path)
        {
        }
    }
}
