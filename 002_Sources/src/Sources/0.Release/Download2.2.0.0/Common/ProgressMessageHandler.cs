namespace DORLAVIO.Zip.Tar
{
    public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
