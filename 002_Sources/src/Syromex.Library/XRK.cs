using System;
using System.IO;
using ZALRELIN.Device;

namespace Syromex.Library
{
    /// <summary>Методы-расширения для UJL.</summary>
    public static class XRK
    {
        /// <summary>Размер страницы файла.</summary>
        public const int nh = 256*1024;

        /// <summary>Закрывает файл, если он открыт.</summary>
        /// <param name="file">Открытый файл.</param>
        public static void I(this UJL file)
        {
            IDisposable disposable = EWK.I(file);
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>Закрывает файл, если он открыт.</summary>
        /// <param name="file">Открытый файл.</param>
        public static void Z(this UJL file)
        {
            XRK.I(file);
        }

        /// <summary>Читает содержимое файла в массив байт.</summary>
        /// <param name="file">Файл для прочтения.</param>
        /// <returns>Массив байт файла.</returns>
        public static byte[] abw(this UJL file)
        {
            using (Stream input = file.QF(FileOptions.SequentialScan))
            using (MemoryStream stream = new MemoryStream((int)file.GAB))
            {
                KSK.I(input, stream);
                if (stream.Length == stream.Capacity)
                {
                    return stream.GetBuffer();
                }
                else
                {
                    return stream.ToArray();
                }
            }
        }

        /// <summary>Копирует файл вместе с его свойствами.</summary>
        /// <param name="source">Параметры файла-источника.</param>
        /// <param name="target">Параметры файла-получателя.</param>
        /// <param name="overwrite">True, если перезаписывать уже существующий файл-получатель.</param>
        public static void I(this UJL source, IJL target, bool overwrite)
        {
            if (overwrite || !target.FJ)
            {
                BNK nativeFile = MGL.I(source);
                if (nativeFile != null && !target.LZ)
                {
                    if (!string.Equals(nativeFile.SG, target.SG, StringComparison.OrdinalIgnoreCase))
                    {
                        EJL parent = target.IAB;
                        if (parent != null)
                        {
                            if (!parent.FJ)
                            {
                                parent.FF();
                            }
                        }
                        nativeFile.YGB(target.SG, overwrite);
                        if (DateTimeConverter.IsValidFileTime(nativeFile.HZ))
                        {
                            target.HZ = nativeFile.HZ;
                        }
                        if (DateTimeConverter.IsValidFileTime(nativeFile.IZ))
                        {
                            target.IZ = nativeFile.IZ;
                        }
                        if (DateTimeConverter.IsValidFileTime(nativeFile.JZ))
                        {
                            target.JZ = nativeFile.JZ;
                        }
                        target.DF();
                    }
                    return;
                }
                using (Stream stream = VRK.AB(target))
                {
                    XRK.I(source, stream);
                }
                PJL entry = TYK.I(source);
                if (entry != null)
                {
                    if (DateTimeConverter.IsValidFileTime(entry.HZ))
                    {
                        target.HZ = entry.HZ;
                    }
                    if (DateTimeConverter.IsValidFileTime(entry.JZ))
                    {
                        target.JZ = entry.JZ;
                    }
                    if (DateTimeConverter.IsValidFileTime(entry.IZ))
                    {
                        target.IZ = entry.IZ;
                    }
                    target.DF();
                }
            }
        }

        /// <summary>Сохраняет содержимое исходного файла в поток.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Поток, куда сбрасывается содержимое исходного файла.</param>
        public static void I(this UJL file, Stream target)
        {
            XRK.I(file, target, XRK.nh);
        }

        /// <summary>Сохраняет содержимое исходного файла в файл.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="path">Файл, куда сбрасывается содержимое исходного файла.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        public static void I(this UJL file, string path, int bufferSize)
        {
            using (Stream stream = File.Create(path))
            {
                XRK.I(file, stream);
            }
        }

        /// <summary>Сохраняет содержимое исходного файла в поток.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Поток, куда сбрасывается содержимое исходного файла.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        public static void I(this UJL file, Stream target, int bufferSize)
        {
            if (bufferSize <= 0)
            {
                throw new ArgumentOutOfRangeException(StringTable.Get(5905), StringTable.Get(5926));
            }
            if (target == null)
            {
                throw new ArgumentNullException(StringTable.Get(5991));
            }
            if (!target.CanRead && !target.CanWrite)
            {
                throw new ObjectDisposedException(StringTable.Get(5991), StringTable.Get(6027));
            }
            if (!target.CanWrite)
            {
                throw new NotSupportedException(StringTable.Get(6117));
            }
            XRK.CopyTo(file, target, bufferSize);
        }

        /// <summary>Сохраняет содержимое исходного файла в поток.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Поток, куда сбрасывается содержимое исходного файла.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        private static void CopyTo(UJL file, Stream target, int bufferSize)
        {
            using (Stream stream = file.QF(FileOptions.SequentialScan))
            {
                int count;
                byte[] array = CYK.I(bufferSize);
                while ((count = stream.Read(array, 0, array.Length)) != 0)
                {
                    target.Write(array, 0, count);
                }
            }
        }

        /// <summary>Создаёт асинхронную задачу для сохранения содержимого исходного файла в поток.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Поток для сохранения.</param>
        /// <returns>Асинхронная задача.</returns>
        public static AsyncTask aca(this UJL file, Stream target)
        {
            return XRK.acb(file, target, XRK.nh);
        }

        /// <summary>Создаёт асинхронную задачу для сохранения содержимого исходного файла в устройство.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Устройство для сохранения.</param>
        /// <returns>Асинхронная задача.</returns>
        public static AsyncTask I(this UJL file, YIL target)
        {
            return XRK.I(file, target, XRK.nh, null, MXK.I);
        }

        /// <summary>Создаёт асинхронную задачу для сохранения содержимого исходного файла в устройство.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Устройство для сохранения.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        /// <returns>Асинхронная задача.</returns>
        public static AsyncTask I(this UJL file, YIL target, int bufferSize)
        {
            return XRK.I(file, target, bufferSize, null, MXK.I);
        }

        /// <summary>Создаёт асинхронную задачу для сохранения содержимого исходного файла в устройство.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Устройство для сохранения.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        /// <param name="completed">Событие, возникающее при завершении выполнения операции.</param>
        /// <param name="state">Дополнительный объект для обратного вызова.</param>
        /// <returns>Асинхронная задача.</returns>
        public static AsyncTask I(this UJL file, YIL target, int bufferSize, SyncCompletedHandler completed, object state)
        {
            if (bufferSize <= 0)
            {
                throw new ArgumentOutOfRangeException(StringTable.Get(5905), StringTable.Get(5926));
            }
            if (target == null)
            {
                throw new ArgumentNullException(StringTable.Get(6180));
            }
            return new YRK(file, target, bufferSize, completed, state);
        }

        /// <summary>Создаёт асинхронную задачу для сохранения содержимого исходного файла в устройство.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Устройство для сохранения.</param>
        /// <param name="completed">Событие, возникающее при завершении выполнения операции.</param>
        /// <param name="state">Дополнительный объект для обратного вызова.</param>
        /// <returns>Асинхронная задача.</returns>
        public static AsyncTask I(this UJL file, YIL target, SyncCompletedHandler completed, object state)
        {
            return XRK.I(file, target, XRK.nh, completed, state);
        }

        /// <summary>Создаёт асинхронную задачу для сохранения содержимого исходного файла в поток.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Поток для сохранения.</param>
        /// <param name="completed">Событие, возникающее при завершении выполнения операции.</param>
        /// <param name="state">Дополнительный объект для обратного вызова.</param>
        /// <returns>Асинхронная задача.</returns>
        public static AsyncTask I(this UJL file, Stream target, SyncCompletedHandler completed, object state)
        {
            return XRK.I(file, target, XRK.nh, completed, state);
        }

        /// <summary>Создаёт асинхронную задачу для сохранения содержимого исходного файла в поток.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Поток для сохранения.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        /// <returns>Асинхронная задача.</returns>
        public static AsyncTask acb(this UJL file, Stream target, int bufferSize)
        {
            return XRK.I(file, target, bufferSize, null, MXK.I);
        }

        /// <summary>Создаёт асинхронную задачу для сохранения содержимого исходного файла в поток.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <param name="target">Поток для сохранения.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        /// <param name="completed">Событие, возникающее при завершении выполнения операции.</param>
        /// <param name="state">Дополнительный объект для обратного вызова.</param>
        /// <returns>Асинхронная задача.</returns>
        public static AsyncTask I(this UJL file, Stream target, int bufferSize, SyncCompletedHandler completed, object state)
        {
            if (bufferSize <= 0)
            {
                throw new ArgumentOutOfRangeException(StringTable.Get(5905), StringTable.Get(5926));
            }
            if (target == null)
            {
                throw new ArgumentNullException(StringTable.Get(5991));
            }
            if (!target.CanRead && !target.CanWrite)
            {
                throw new ObjectDisposedException(StringTable.Get(5991), StringTable.Get(6027));
            }
            if (!target.CanWrite)
            {
                throw new NotSupportedException(StringTable.Get(6117));
            }
            return new YRK(file, target, bufferSize, completed, state);
        }

        /// <summary>Извлекает из исходного файла наиболее полный путь.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <returns>Извлечённый путь.</returns>
        public static string abx(this UJL file)
        {
            LJL path = file as LJL;
            if (path != null)
            {
                return path.BE;
            }
            return string.Empty;
        }

        /// <summary>Извлекает из исходного файла полное имя.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <returns>Извлечённое имя.</returns>
        public static string aby(this UJL file)
        {
            PJL entry = TYK.I(file);
            if (entry != null)
            {
                return entry.SG;
            }
            LJL path = file as LJL;
            if (path != null)
            {
                return path.BE;
            }
            return string.Empty;
        }

        /// <summary>Извлекает из исходного файла расширение.</summary>
        /// <param name="file">Исходный файл.</param>
        /// <returns>Извлечённое расширение.</returns>
        public static string AB(this UJL file)
        {
            PJL entry = TYK.I(file);
            if (entry != null)
            {
                return entry.MB;
            }
            LJL path = file as LJL;
            if (path != null)
            {
                return PathHelper.GetExtensionName(path.BE);
            }
            return string.Empty;
        }

        /// <summary>Читает файл в масив байт.</summary>
        /// <param name="file">Файл для чтения.</param>
        /// <returns>Считанные данные.</returns>
        public static byte[] abz(this UJL file)
        {
            using (Stream stream = file.QF(FileOptions.SequentialScan))
            {
                return KSK.ack(stream);
            }
        }

        /// <summary>Читает содержимое файла как текст.</summary>
        /// <param name="file">Файл для чтения.</param>
        /// <param name="detectEncoding">True, чтобы попробовать автоматически определить кодировку, иначе используется кодировка по умолчанию.</param>
        /// <returns>Считанный текст.</returns>
        public static string I(this UJL file, bool detectEncoding)
        {
            byte[] bytes = XRK.abz(file);
            return MOK.I(bytes, detectEncoding);
        }

        /// <summary>Читает определённую последовательность данных из файла.</summary>
        /// <param name="file">Файл для чтения.</param>
        /// <returns>Считанные данные.</returns>
        public static byte[] acc(this UJL file)
        {
            Stream stream = file.QF(FileOptions.SequentialScan);
            try
            {
                return KSK.Z(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>Читает содержимое файла как текст.</summary>
        /// <param name="file">Файл для чтения.</param>
        /// <param name="detectEncoding">True, чтобы попробовать автоматически определить кодировку, иначе используется кодировка по умолчанию.</param>
        /// <returns>Считанный текст.</returns>
        public static string Z(this UJL file, bool detectEncoding)
        {
            byte[] bytes = XRK.acc(file);
            return MOK.I(bytes, detectEncoding);
        }
    }
}
