namespace Syromex.Library
{
    public static class ENK
    {
        public static bool I(this BJL flags, NJL kind)
        {
            BJL bjl;
            switch (kind)
            {
            case NJL.Directory:
                bjl = BJL.Directories;
                break;
            case NJL.File:
                bjl = BJL.Files;
                break;
            case NJL.Drive:
                bjl = BJL.Drives;
                break;
            default:
                return false;
            }
            return (flags & bjl) != 0;
        }
    }
}
