using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace Syromex.Library
{
    /// <summary>Класс работы с иконками.</summary>
    public static class BSK
    {
        /// <summary>Хранилище созданных иконок для расширений и типов устройств.</summary>
        private static readonly Dictionary<string, IconInfo> icons = new Dictionary<string, IconInfo>();
        /// <summary>Иконка для папки.</summary>
        private static IconInfo folderIcon = new IconInfo(string.Empty, NJL.I);

        /// <summary>Возвращает описание типа.</summary>
        /// <param name="extension">Расширение (для файла).</param>
        /// <param name="kind">Тип устройства.</param>
        /// <returns>Описание типа.</returns>
        public static string I(string extension, NJL kind)
        {
            if (OperatingSystemInfo.IsWindowsOS)
            {
                return BSK.GetInfo(extension, kind).Name;
            }
            return string.Empty;
        }

        /// <summary>Возвращает стандартную иконку.</summary>
        /// <param name="extension">Расширение (для файла).</param>
        /// <param name="kind">Тип устройства.</param>
        /// <param name="size">Размер иконки.</param>
        /// <param name="linkOverlay">True, чтобы наложить на иконку значок ярлыка.</param>
        /// <param name="useCache">True, чтобы сохранить иконку в кэше.</param>
        /// <returns>Иконка.</returns>
        public static Icon I(string extension, NJL kind, Size size, bool linkOverlay, bool useCache)
        {
            if (OperatingSystemInfo.IsWindowsOS)
            {
                return BSK.GetInfo(extension, kind).GetIcon(size, linkOverlay, useCache);
            }
            return null;
        }

        /// <summary>Возвращает описание типа.</summary>
        /// <param name="entry">Устройство.</param>
        /// <returns>Описание типа.</returns>
        public static string I(this PJL entry)
        {
            if (OperatingSystemInfo.IsWindowsOS)
            {
                return BSK.GetInfo(entry).Name;
            }
            return string.Empty;
        }

        /// <summary>Возвращает стандартную иконку.</summary>
        /// <param name="entry">Устройство.</param>
        /// <param name="size">Размер иконки.</param>
        /// <param name="linkOverlay">True, чтобы наложить на иконку значок ярлыка.</param>
        /// <param name="useCache">True, чтобы сохранить иконку в кэше.</param>
        /// <returns>Иконка.</returns>
        public static Icon I(this PJL entry, Size size, bool linkOverlay, bool useCache)
        {
            if (OperatingSystemInfo.IsWindowsOS)
            {
                return BSK.GetInfo(entry).GetIcon(size, linkOverlay, useCache);
            }
            return null;
        }

        /// <summary>Возвращает сведения о стандартной иконке.</summary>
        /// <param name="entry">Устройство.</param>
        /// <returns>Сведения о стандартной иконке.</returns>
        private static IconInfo GetInfo(this PJL entry)
        {
            return BSK.GetInfo(entry.MB, entry.KZ);
        }

        /// <summary>Возвращает сведения о стандартной иконке.</summary>
        /// <param name="extension">Расширение (для файла).</param>
        /// <param name="kind">Тип устройства.</param>
        /// <returns>Сведения о стандартной иконке.</returns>
        private static IconInfo GetInfo(string extension, NJL kind)
        {
            IconInfo info = null;
            if (kind == NJL.I)
            {
                if (folderIcon == null)
                {
                    folderIcon = new IconInfo(StringTable.Get(16433), kind);
                }
                return folderIcon;
            }
            else
            {
                extension = CVK.Z(extension);
                if (extension == null)
                {
                    extension = string.Empty;
                }
                if (!BSK.icons.TryGetValue(extension, out info))
                {
                    info = new IconInfo(extension, kind);
                    BSK.icons.Add(extension, info);
                }
                return info;
            }
        }

        /// <summary>Определяющий стандартную иконку класс.</summary>
        private class IconInfo
        {
            /// <summary>Атрибут папки.</summary>
            private const uint FileAttributeDirectory = 0x10;
            /// <summary>Атрибут обычного файла.</summary>
            private const uint FileAttributeNormal = 0x80;
            /// <summary>Получить иконку.</summary>
            private const uint ShgfiIcon = 0x100;
            /// <summary>Получить описание типа.</summary>
            private const uint ShgfiTypeName = 0x400;
            /// <summary>Использовать переданные атрибуты файла.</summary>
            private const uint ShgfiUseFileAttributes = 0x10;
            /// <summary>Наложить значок ярлыка.</summary>
            private const uint ShgfiLinkOverlay = 0x8000;
            /// <summary>Получить индекс в системном списке изображений.</summary>
            private const uint ShgfiSysIconIndex = 0x4000;
            /// <summary>Использовать размер иконок оболочки.</summary>
            private const uint ShgfiShellIconSize = 0x4;
            /// <summary>Маленькая иконка.</summary>
            private const uint ShgfiSmallIcon = 0x1;

            /// <summary>Системный список изображений.</summary>
            private static IntPtr imageList;
            /// <summary>Тип устройства.</summary>
            private NJL kind;
            /// <summary>Расширение для файла.</summary>
            private string extension;
            /// <summary>Кэш для описания типа.</summary>
            private string name;
            /// <summary>Кэш для большой иконки без значка ярлыка.</summary>
            private Icon largeIcon;
            /// <summary>Кэш для маленькой иконки без значка ярлыка.</summary>
            private Icon smallIcon;
            /// <summary>Кэш для большой иконки со значком ярлыка.</summary>
            private Icon largeLinkIcon;
            /// <summary>Кэш для маленькой иконки со значком ярлыка.</summary>
            private Icon smallLinkIcon;

            /// <summary>Статический конструктор класса.</summary>
            static IconInfo()
            {
                HSK.I(HSK.GSK.AB, HSK.nt, out imageList);
            }
            /// <summary>Конструктор класса.</summary>
            /// <param name="extension">Расширение для файла.</param>
            /// <param name="kind">Тип устройства.</param>
            public IconInfo(string extension, NJL kind)
            {
                this.extension = extension;
                this.kind = kind;
            }
            /// <summary>Возвращает атрибуты файла для запроса иконки.</summary>
            /// <returns>Атрибуты файла.</returns>
            private uint GetAttributes()
            {
                uint n;
                switch (kind)
                {
                    case NJL.I:
                        n = FileAttributeDirectory;
                        break;
                    case NJL.Z:
                    case NJL.NIB:
                    default:
                        n = FileAttributeNormal;
                        break;
                }
                return n;
            }
            /// <summary>Заполняет кэш для описания типа.</summary>
            private void LoadName()
            {
                if(name == null)
                {
                    HSK.FSK fileInfo;
                    fileInfo = new HSK.FSK();
                    uint flags = GetAttributes();
                    HSK.I(Path.ChangeExtension(StringTable.Get(16433), extension), flags, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), ShgfiTypeName | ShgfiUseFileAttributes);
                    name = fileInfo.Z ?? string.Empty;
                }
            }
            /// <summary>Получает описание типа.</summary>
            public string Name
            {
                get
                {
                    LoadName();
                    return name;
                }
            }
            /// <summary>Получает иконку.</summary>
            /// <param name="size">Требуемый размер иконки. Если ширина или высота не меньше 32, то возвращается большая иконка.</param>
            /// <param name="linkOverlay">True, чтобы наложить на иконку значок ярлыка.</param>
            /// <param name="useCache">True, чтобы сохранить иконку в кэше.</param>
            /// <returns>Иконка.</returns>
            public Icon GetIcon(Size size, bool linkOverlay, bool useCache)
            {
                Icon j;
                bool s = size.Width >= 32 || size.Height >= 32;
                if (linkOverlay)
                {
                    if (s)
                    {
                        j = largeLinkIcon;
                    }
                    else
                    {
                        j = smallLinkIcon;
                    }
                }
                else
                {
                    if (s)
                    {
                        j = largeIcon;
                    }
                    else
                    {
                        j = smallIcon;
                    }
                }
                if (j != null)
                {
                    return j;
                }
                uint n = ShgfiIcon | ShgfiTypeName | ShgfiUseFileAttributes;
                if (linkOverlay)
                {
                    n |= ShgfiLinkOverlay;
                }
                if (s)
                {
                    n |= ShgfiSysIconIndex | ShgfiShellIconSize;
                }
                else
                {
                    n |= ShgfiSmallIcon;
                }
                HSK.FSK fileInfo;
                fileInfo = new HSK.FSK();
                uint flags = GetAttributes();
                HSK.I(Path.ChangeExtension(StringTable.Get(16433), extension), flags, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), n);
                if (s && !linkOverlay)
                {
                    IntPtr iconHandle = HSK.I(imageList, fileInfo.ny, 0);
                    j = Icon.FromHandle(iconHandle);
                }
                else
                {
                    j = new Icon(Icon.FromHandle(fileInfo.I), size);
                }
                HSK.I(fileInfo.I);
                if (useCache)
                {
                    if (linkOverlay)
                    {
                        if (s)
                        {
                            largeLinkIcon = j;
                        }
                        else
                        {
                            smallLinkIcon = j;
                        }
                    }
                    else
                    {
                        if (s)
                        {
                            largeIcon = j;
                        }
                        else
                        {
                            smallIcon = j;
                        }
                    }
                }
                return j;
            }
        }
    }
}
