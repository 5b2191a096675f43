using ICSharpCode.SharpZipLib.Tar;

namespace DORLAVIO.Zip.Tar
{
    public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
