namespace A
{
    [TNK]
    public static class ENK
    {
        [TNK]
        public static bool I(BJL flags, NJL kind)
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
