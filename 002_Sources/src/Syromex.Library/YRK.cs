using System.IO;
using ZALRELIN.Device;

namespace Syromex.Library
{
    /// <summary>Выполнение асинхронной операции для открытого файла.</summary>
    public class YRK : LSK
    {
        /// <summary>Источник.</summary>
        protected UJL ni;
        /// <summary>Приёмник.</summary>
        protected YIL nj;
        /// <summary>Конструктор класса.</summary>
        /// <param name="source">Исходный файл.</param>
        /// <param name="target">Куда сохранять.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        public YRK(UJL source, YIL target, int bufferSize) : this(source, target, bufferSize, null, MXK.I)
        {
        }
        /// <summary>Конструктор класса.</summary>
        /// <param name="source">Исходный файл.</param>
        /// <param name="target">Куда сохранять.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        /// <param name="completed">Функция обратного вызова при завершении выполнения задачи.</param>
        /// <param name="state">Дополнительный объект для обратного вызова.</param>
        public YRK(UJL source, Stream target, int bufferSize, SyncCompletedHandler completed, object state) : this(source, new XMK(target), bufferSize, completed, state)
        {
        }
        /// <summary>Конструктор класса.</summary>
        /// <param name="source">Исходный файл.</param>
        /// <param name="target">Куда сохранять.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        /// <param name="completed">Функция обратного вызова при завершении выполнения задачи.</param>
        /// <param name="state">Дополнительный объект для обратного вызова.</param>
        public YRK(UJL source, YIL target, int bufferSize, SyncCompletedHandler completed, object state) : base(null, null, bufferSize, completed, state)
        {
            ni = source;
            nj = target;
        }

        /// <summary>Копирует содержимое источника в приёмник и переносит даты файла. При ошибке приёмник удаляется.</summary>
        /// <param name="state">Необязательный объект пользовательского состояния.</param>
        /// <returns>True, если копирование выполнено успешно.</returns>
        protected override bool I(object state)
        {
            bool success = false;
            using (Stream input = of = ni.QF(FileOptions.SequentialScan))
            {
                try
                {
                    using (Stream output = Z = nj.FF(FileOptions.SequentialScan))
                    {
                        success = base.I(state);
                    }
                    if (success)
                    {
                        PJL sourceEntry = TYK.I(ni);
                        IJL targetFile = NGL.I(nj);
                        if (sourceEntry != null && targetFile != null)
                        {
                            if (DateTimeConverter.IsValidFileTime(sourceEntry.HZ))
                            {
                                targetFile.HZ = sourceEntry.HZ;
                            }
                            if (DateTimeConverter.IsValidFileTime(sourceEntry.JZ))
                            {
                                targetFile.JZ = sourceEntry.JZ;
                            }
                            if (DateTimeConverter.IsValidFileTime(sourceEntry.IZ))
                            {
                                targetFile.IZ = sourceEntry.IZ;
                            }
                            targetFile.DF();
                        }
                    }
                }
                finally
                {
                    if (!success)
                    {
                        if (nj.FJ)
                        {
                            nj.GF();
                        }
                    }
                }
            }
            return success;
        }
    }
    /// <summary>Выполнение асинхронной операции для открытого файла.</summary>
    public class ZRK : YRK
    {
        /// <summary>Конструктор класса.</summary>
        /// <param name="source">Исходный файл.</param>
        /// <param name="path">Куда сохранять.</param>
        /// <param name="bufferSize">Размер страницы.</param>
        /// <param name="completed">Функция обратного вызова при завершении выполнения задачи.</param>
        /// <param name="state">Дополнительный объект для обратного вызова.</param>
        public ZRK(UJL source, string path, int bufferSize, SyncCompletedHandler completed, object state) : base(source, new VMK(path), bufferSize, completed, state)
        {
        }
    }
}
