namespace Syromex.Library
{
    public static class CNK
    {
        public static long I(this PJL item)
        {
            KJL file = VYK.I(item);
            if (file == null)
            {
                return 0L;
            }
            long length = file.GAB;
            return length;
        }
    }
}
