namespace Syromex.Library;

using System;
using System.IO;
using System.Diagnostics;
using ZALRELIN.Common;
using System.Threading;

public static class FileSystemHelper
{
    /// <summary>
    /// Attempts to delete a directory.
    /// </summary>
    /// <param name="path">Directory name.</param>
    /// <param name="recursive">If true, subdirectories and files are deleted as well.</param>
    /// <param name="attempts">Count of attempts.</param>
    public static bool DeleteDirectory(string path, bool recursive, int attempts)
    {
        if (!string.IsNullOrEmpty(path))
        {
            for (var i = 0; i < attempts; i++)
            {
                try
                {
                    var dinfo = new DirectoryInfo(path);
                    if (dinfo.Exists)
                    {
                        dinfo.Delete(recursive);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Tracer.Write(string.Format(StringTable.Get(7859), path) + ex.Message, LogLevel.Error);
                    Thread.Sleep(3000);
                    continue;
                }

                break;
            }
        }

        return false;
    }

    /// <summary>
    /// Deletes a file.
    /// </summary>
    /// <param name="path">File name.</param>
    public static bool DeleteFile(string path)
    {
        try
        {
            if (!string.IsNullOrEmpty(path))
                if (File.Exists(path))
                {
                    File.Delete(path);
                    return true;
                }
        }
        catch (Exception ex)
        {
            Tracer.Write(string.Format(StringTable.Get(7916), path) + ex.Message, LogLevel.Error);
        }

        return false;
    }

    /// <summary>
    /// Attempts to delete a file.
    /// </summary>
    /// <param name="path">File name.</param>
    /// <param name="attempts">Count of attempts.</param>
    public static bool DeleteFile(string path, int attempts)
    {
        var done = false;
        for (var i = 0; i < attempts; i++)
        {
            done = FileSystemHelper.DeleteFile(path);
            if (done) break;
            if (i < attempts - 1) Thread.Sleep(3000);
        }

        return done;
    }

    /// <summary>
    /// Shows a file or folder selected in Windows Explorer.
    /// </summary>
    /// <param name="path">File or folder name.</param>
    public static void ShowInExplorer(string path)
    {
        if (File.Exists(path) || Directory.Exists(path))
        {
            Process.Start(StringTable.Get(7963), StringTable.Get(7988) + path + StringTable.Get(8007));
        }
    }

    /// <summary>
    /// Shows folder in Windows Explorer.
    /// </summary>
    /// <param name="path">Folder to display.</param>
    public static void OpenFolder(string path)
    {
        if (Directory.Exists(path))
        {
            Process.Start(StringTable.Get(7963), path);
        }
    }

    /// <summary>
    /// Opens a file in an other process.
    /// </summary>
    /// <param name="path">File name.</param>
    /// <param name="asCommand">Passed to the command interpreter fallback when the file cannot be opened directly.</param>
    public static bool OpenFile(string path, bool asCommand)
    {
        var done = false;
        if (!string.IsNullOrEmpty(path))
            try
            {
                var info = new ProcessStartInfo(path);
                info.UseShellExecute = true;
                Process.Start(info);
                done = true;
            }
            catch
            {
                done = FileSystemHelper.OpenWithCommandInterpreter(path, asCommand);
            }

        return done;
    }

    /// <summary>
    /// Opens a file through the command interpreter.
    /// </summary>
    /// <param name="path">File name.</param>
    /// <param name="asCommand">If true, the file name is prefixed with the command switch.</param>
    public static bool OpenWithCommandInterpreter(string path, bool asCommand)
    {
        try
        {
            var options = asCommand ? StringTable.Get(8010) + path : path;
            var info = new ProcessStartInfo(StringTable.Get(8021), options);
            Process.Start(info);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Creating a temp directory is not supported; always returns false.
    /// </summary>
    public static bool TryCreateTempDirectory()
    {
        return false;
    }

    /// <summary>
    /// Creating a temp directory at a given location is not supported; always returns false.
    /// </summary>
    public static bool TryCreateLocalTempDirectory()
    {
        return false;
    }
}
