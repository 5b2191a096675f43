namespace Syromex.Library;

using System;
using System.IO;

/// <summary>
/// File system operations with original file backup ability. Disposing deletes the backup.
/// </summary>
public class RestorableFile : IDisposable
{
    private const string BackupExtension = ".tmp";
    private string targetFile;
    private string backupFile;

    public RestorableFile(string targetPath) : this(targetPath, string.Empty) { }

    /// <summary>
    /// File system operations with original file backup ability. Disposing deletes the backup.
    /// </summary>
    /// <param name="targetPath">Path to the original file</param>
    /// <param name="backupPath">Path to the original file backup (when empty, derived from the target path)</param>
    public RestorableFile(string targetPath, string backupPath)
    {
        targetFile = targetPath;
        backupFile = backupPath;
        if (string.IsNullOrEmpty(backupPath))
            backupFile = targetPath + StringTable.Get(7850);
    }

    ~RestorableFile()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        DeleteBackup();
    }

    /// <summary>
    /// Backups original file. Call only once.
    /// </summary>
    /// <returns>TRUE if success</returns>
    public bool CreateBackup()
    {
        try
        {
            var fileInf = new FileInfo(targetFile);
            if (fileInf.Exists)
            {
                var newFileInf = fileInf.CopyTo(backupFile, true);
                return newFileInf.Exists;
            }
        }
        catch (Exception ex)
        {
            Tracer.TraceError(StringTable.Get(7727), ex);
        }

        return false;
    }

    /// <summary>
    /// Restores original file from its backup. Call only once. After this method is called, "Target" and "Backup" paths are still the same.
    /// </summary>
    /// <returns>TRUE if success</returns>
    public bool RestoreBackup()
    {
        try
        {
            var fileInf = new FileInfo(backupFile);
            if (fileInf.Exists)
            {
                var newFileInf = fileInf.Replace(targetFile, null);
                return newFileInf.Exists;
            }
        }
        catch (Exception ex)
        {
            Tracer.TraceError(StringTable.Get(7766), ex);
        }

        return false;
    }

    /// <summary>
    /// Deletes file backup. Call only once. After this method is called, "Target" and "Backup" path are still the same.
    /// </summary>
    /// <returns>TRUE if success</returns>
    public bool DeleteBackup()
    {
        try
        {
            var fileInf = new FileInfo(backupFile);
            if (fileInf.Exists)
                fileInf.Delete();
            return true;
        }
        catch (Exception ex)
        {
            Tracer.TraceError(StringTable.Get(7807), ex);
            return false;
        }
    }

    /// <summary>
    /// Path to the original file
    /// </summary>
    public string Target => targetFile;

    /// <summary>
    /// Path to the original file backup
    /// </summary>
    public string Backup => backupFile;
}
