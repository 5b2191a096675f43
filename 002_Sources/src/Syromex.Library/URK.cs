using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device;

namespace Syromex.Library
{
    /// <summary>Методы-расширения для интерфейса AJL.</summary>
    public static class URK
    {
        /// <summary>Проверяет наличие указанной папки.</summary>
        /// <param name="folder">Папка для проверки.</param>
        /// <param name="name">Имя искомой папки.</param>
        /// <returns>True, если подпапка найдена.</returns>
        public static bool I(this AJL folder, string name)
        {
            AJL subfolder = folder.HF(name);
            return subfolder != null && subfolder.FJ;
        }

        /// <summary>Проверяет наличие указанного файла.</summary>
        /// <param name="folder">Папка для проверки.</param>
        /// <param name="name">Имя искомого файла.</param>
        /// <returns>True, если файл найден.</returns>
        public static bool Z(this AJL folder, string name)
        {
            HJL file = folder.IF(name);
            return file != null && file.FJ;
        }

        /// <summary>Указывает, содержит ли данная папка указанную подпапку или файл.</summary>
        /// <param name="folder">Папка для проверки.</param>
        /// <param name="entry">Описание подпапки или файла.</param>
        /// <returns>True, если найден объект.</returns>
        public static bool I(this AJL folder, PJL entry)
        {
            if (entry.KZ == NJL.I)
            {
                AJL subfolder = folder.HF(entry.BE);
                return subfolder != null && subfolder.FJ;
            }
            else
            {
                HJL file = folder.IF(entry.BE);
                return file != null && file.FJ;
            }
        }

        /// <summary>Возвращает массив папок из текущей папки.</summary>
        /// <param name="folder">Папка для поиска.</param>
        /// <returns>Список найденных папок.</returns>
        public static AJL[] I(this AJL folder)
        {
            List<AJL> list = new List<AJL>();
            ICollection<PJL> entries = folder.SE(BJL.I);
            foreach (PJL entry in entries)
            {
                if (entry.KZ == NJL.I)
                {
                    list.Add(KGL.I(entry));
                }
            }
            return list.ToArray();
        }

        /// <summary>Возвращает массив файлов из текущей папки.</summary>
        /// <param name="folder">Папка для поиска.</param>
        /// <returns>Список найденных файлов.</returns>
        public static HJL[] abq(this AJL folder)
        {
            List<HJL> list = new List<HJL>();
            ICollection<PJL> entries = folder.SE(BJL.Z);
            foreach (PJL entry in entries)
            {
                if (entry.KZ == NJL.Z)
                {
                    list.Add(YYK.I(entry));
                }
            }
            return list.ToArray();
        }

        /// <summary>Открывает файл.</summary>
        /// <param name="folder">Папка с необходимым файлом.</param>
        /// <param name="name">Имя файла для открытия.</param>
        /// <param name="options">Дополнительные опции.</param>
        /// <returns>Открытый файл.</returns>
        public static Stream I(this AJL folder, string name, FileOptions options)
        {
            UJL file = (UJL)folder.IF(name);
            return file.QF(options);
        }

        /// <summary>Рекурсивно копирует папку или файл.</summary>
        /// <param name="source">Папка или файл для копирования.</param>
        /// <param name="target">Куда копировать.</param>
        /// <param name="overwrite">True, если использовать перезапись (по массовым файлам). Но это добавляет накладные расходы и если резервируемая папка очень большая, то объём расходов резко возрастёт.</param>
        public static void I(string source, string target, bool overwrite)
        {
            URK.I(new NSK(source), new FNK(target), overwrite);
        }

        /// <summary>Рекурсивно копирует папку или файл.</summary>
        /// <param name="source">Папка или файл для копирования.</param>
        /// <param name="target">Куда копировать.</param>
        /// <param name="overwrite">True, если использовать перезапись (по массовым файлам). Но это добавляет накладные расходы и если резервируемая папка очень большая, то объём расходов резко возрастёт.</param>
        public static void I(this AJL source, string target, bool overwrite)
        {
            URK.I(source, new FNK(target), overwrite);
        }

        /// <summary>Рекурсивно копирует папку или файл.</summary>
        /// <param name="source">Папка или файл для копирования.</param>
        /// <param name="target">Куда копировать.</param>
        /// <param name="overwrite">True, если использовать перезапись (по массовым файлам). Но это добавляет накладные расходы и если резервируемая папка очень большая, то объём расходов резко возрастёт.</param>
        public static void I(this AJL source, EJL target, bool overwrite)
        {
            if (source.FJ)
            {
                if (!target.FJ)
                {
                    target.FF();
                }
                ICollection<PJL> entries = source.SE(BJL.E);
                foreach (PJL entry in entries)
                {
                    switch (entry.KZ)
                    {
                        case NJL.I:
                            AJL sourceFolder = KGL.I(entry);
                            EJL targetFolder = target.HF(entry.BE);
                            URK.I(sourceFolder, targetFolder, overwrite);
                            break;
                        case NJL.Z:
                            HJL sourceFile = YYK.I(entry);
                            IJL targetFile = target.IF(entry.BE);
                            XRK.I((UJL)sourceFile, targetFile, overwrite);
                            break;
                    }
                }
            }
        }
    }
}
