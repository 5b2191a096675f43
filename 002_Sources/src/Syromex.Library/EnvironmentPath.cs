namespace Syromex.Library;

using System;
using System.Text;
using System.IO;

public static class EnvironmentPath
{
    public static void Prepend(params string[] directories)
    {
        if (directories.Length > 0)
        {
            var name = OperatingSystemInfo.IsWindowsOS ? StringTable.Get(6445) : StringTable.Get(6454);
            var str = string.Join(Path.PathSeparator.ToString(), directories);

            var newV = new StringBuilder(Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.Process));
            if (newV.Length > 0)
            {
                if (newV[0] != Path.PathSeparator) newV.Insert(0, Path.PathSeparator);
            }
            _ = newV.Insert(0, str);

            Environment.SetEnvironmentVariable(name, newV.ToString(), EnvironmentVariableTarget.Process);
        }
    }
}
