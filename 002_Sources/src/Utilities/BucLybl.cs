namespace A
{
    [TNK]
    public static class CNK
    {
        [TNK]
        public static long I(PJL item)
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
