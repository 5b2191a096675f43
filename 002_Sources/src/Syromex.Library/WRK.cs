using System.IO;
using System.Threading;
using ZALRELIN.Device;

namespace Syromex.Library
{
    /// <summary>Методы-расширения для HJL.</summary>
    public static class WRK
    {
        /// <summary>Возвращает поток для доступа к файлу.</summary>
        /// <param name="file">Файл.</param>
        /// <param name="access">Способ доступа.</param>
        /// <param name="options">Дополнительная опция.</param>
        /// <returns>Поток для доступа к файлу.</returns>
        public static Stream I(this HJL file, ZIL access, FileOptions options)
        {
            return LGL.I(file).EB(access, options);
        }

        /// <summary>Приведение к могущественному типу.</summary>
        /// <param name="file">Файл.</param>
        /// <returns>Могущественный тип.</returns>
        public static UJL I(this HJL file)
        {
            return file;
        }

        /// <summary>Возвращает открытое устройство, соответствующее файлу.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <returns>Открытое устройство, соответствующее файлу.</returns>
        public static YIL abv(this HJL file)
        {
            return LGL.I(file);
        }

        /// <summary>Удаляет файл.</summary>
        /// <param name="file">Файл для удаления.</param>
        /// <returns>True, если не произошло ошибки.</returns>
        public static bool I(this IJL file)
        {
            try
            {
                if (file.FJ)
                {
                    file.GF();
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Tracer.TraceError(string.Format(StringTable.Get(7916), file.SG), ex);
            }
            return false;
        }

        /// <summary>Удаляет файл.</summary>
        /// <param name="file">Файл для удаления.</param>
        /// <param name="attempts">Количество попыток.</param>
        /// <returns>True, если не произошло ошибки.</returns>
        public static bool I(this IJL file, int attempts)
        {
            bool deleted = false;
            for (int i = 0; i < attempts; i++)
            {
                deleted = WRK.I(file);
                if (deleted)
                {
                    break;
                }
                if (i < (attempts - 1))
                {
                    Thread.Sleep(3000);
                }
            }
            return deleted;
        }

        /// <summary>Устанавливает аттрибут "скрыт".</summary>
        /// <param name="file">Файл или папка.</param>
        /// <returns>True, если команда установки была запущена.</returns>
        public static bool Z(this IJL file)
        {
            bool started = false;
            if (!file.LZ)
            {
                if (file.FJ && OperatingSystemInfo.IsWindowsOS)
                {
                    System.Diagnostics.Process.Start(StringTable.Get(7963), string.Format(StringTable.Get(16406), file.SG));
                    started = true;
                }
            }
            return started;
        }

        /// <summary>Копирует файл в указанную папку.</summary>
        /// <param name="source">Путь исходного файла.</param>
        /// <param name="targetFolder">Путь папки, куда копировать.</param>
        /// <param name="overwrite">True, если использовать перезапись (по больших файлах значительные накладные расходы).</param>
        public static void I(string source, string targetFolder, bool overwrite = true)
        {
            OSK sourceFile = new OSK(source);
            if (sourceFile.FJ)
            {
                FNK folder = new FNK(targetFolder);
                if (!folder.FJ)
                {
                    folder.FF();
                }
                IJL targetFile = folder.IF(sourceFile.BE);
                XRK.I((UJL)sourceFile, targetFile, overwrite);
            }
        }
    }
}
