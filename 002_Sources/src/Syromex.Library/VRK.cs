using System;
using System.IO;
using ZALRELIN.Device;

namespace Syromex.Library
{
    /// <summary>Методы-расширения для интерфейса YIL.</summary>
    public static class VRK
    {
        /// <summary>Размер страницы файла.</summary>
        public const int ng = 256 * 1024;

        /// <summary>Закрывает устройство, если оно открыто.</summary>
        /// <param name="device">Устройство.</param>
        public static void I(this YIL device)
        {
            IDisposable disposable = EWK.I(device);
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>Деинициализирует устройство, если обеспечивается.</summary>
        /// <param name="device">Устройство.</param>
        public static void Z(this YIL device)
        {
            VRK.I(device);
        }

        /// <summary>Открывает поток, представляющий устройство для доступа с произвольным доступом.</summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Открытый поток.</returns>
        public static Stream abr(this YIL device)
        {
            return device.EB(ZIL.AB, FileOptions.RandomAccess);
        }

        /// <summary>Открывает поток, представляющий устройство для доступа с последовательным доступом.</summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Открытый поток.</returns>
        public static Stream abt(this YIL device)
        {
            return device.EB(ZIL.AB, FileOptions.None);
        }

        /// <summary>Открывает поток, представляющий устройство для чтения и записи.</summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Открытый поток.</returns>
        public static Stream AB(this YIL device)
        {
            return device.FF(FileOptions.None);
        }

        /// <summary>Получает полный путь.</summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Полный путь.</returns>
        public static string abs(this YIL device)
        {
            LJL path = device as LJL;
            if (path != null)
            {
                return path.BE;
            }
            return string.Empty;
        }

        /// <summary>Если данное устройство является файлом, то возвращает его расширение.</summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Расширение файла или пустую строку.</returns>
        public static string abu(this YIL device)
        {
            PJL entry = TYK.I(device);
            if (entry != null)
            {
                return entry.MB;
            }
            LJL path = device as LJL;
            if (path != null)
            {
                char[] separators = JWK.I(1);
                separators[0] = '.';
                return PathHelper.GetExtension(path.BE).TrimStart(separators);
            }
            return string.Empty;
        }
    }
}
