namespace Syromex.Library
{
    public static class DNK
    {
        public static void I(this IJL source, IJL target)
        {
            HNK file = DZK.I(source);
            if (file != null && !target.LZ)
            {
                file.PF(target.SG);
            }
            else if (!target.FJ)
            {
                XRK.I(source, target, false);
                ((MJL)source).GF();
            }
        }
    }
}
