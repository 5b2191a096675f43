using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace Syromex.Library
{
    /// <summary>Преобразует целевой поток в кэшируемый поток, который в свою очередь кэшируется с помощью <see cref="FileStream"/>.</summary>
    public class TRK : Stream, SIL, SJL
    {
        /// <summary>Размер страницы кэша.</summary>
        private static readonly int PageSize = PRK.Z;
        /// <summary>Файловый кэш.</summary>
        private PRK cache;
        /// <summary>Флаг закрытия основного потока.</summary>
        private bool closeStream;
        /// <summary>Основной поток.</summary>
        private Stream baseStream;
        /// <summary>Позиция указателя.</summary>
        private long position;
        /// <summary>Длина данных.</summary>
        private long length;
        /// <summary>Количество закэшированных блоков.</summary>
        private int cachedBlocks;
        /// <summary>Последний процент кэширования, когда было сгенерировано событие.</summary>
        private int lastPercent;
        /// <summary>Последнее время в миллисекундах, когда было сгенерировано событие.</summary>
        private int lastTick;
        /// <summary>Карта информации о кэшировании.</summary>
        private BitArray cacheMap;
        /// <summary>Объект синхронизации записи в кэш файл.</summary>
        private object cacheLock = new object();
        /// <summary>Событие построения информации о кэшировании.</summary>
        private ProgressChangedEventHandler progressChanged;
        /// <summary>Конструктор кэшируемого потока.</summary>
        /// <param name="stream">Целевой поток.</param>
        public TRK(Stream stream) : this(stream, true)
        {
        }
        /// <summary>Конструктор кэшируемого потока.</summary>
        /// <param name="stream">Целевой поток.</param>
        /// <param name="closeStream">Флаг, показывающий, необходимо ли закрывать основной поток при закрытии самого потока.</param>
        public TRK(Stream stream, bool closeStream)
        {
            baseStream = stream;
            this.closeStream = closeStream;
            length = stream.Length;
            cache = new PRK(stream.Length);
            cacheMap = new BitArray((int)((length + PageSize - 1L) / PageSize));
        }
        /// <summary>Оборачивает поток в кэшируемый поток.</summary>
        /// <param name="stream">Поток для выдачи.</param>
        /// <param name="closeStream">Флаг, показывающий, необходимо ли закрывать основной поток при закрытии самого потока.</param>
        /// <returns>Кэш.</returns>
        public static Stream NHB(Stream stream, bool closeStream)
        {
            TJL kind = FQK.I(stream);
            if (kind == TJL.Zz || kind == TJL.AB)
            {
                return stream;
            }
            TRK cached = JGL.I(stream);
            if (cached == null)
            {
                cached = new TRK(stream, closeStream);
            }
            return cached;
        }
        /// <summary>Оборачивает поток в поток с заданным типом кэширования.</summary>
        /// <param name="stream">Поток для выдачи.</param>
        /// <param name="cacheKind">Тип кэширования.</param>
        /// <param name="bufferSize">Размер кэша.</param>
        /// <param name="closeStream">Флаг, показывающий, необходимо ли закрывать основной поток при закрытии самого потока.</param>
        /// <returns>Кэш.</returns>
        public static Stream NHB(Stream stream, TJL cacheKind, int bufferSize, bool closeStream)
        {
            TJL kind = FQK.I(stream);
            if (kind == TJL.Zz || kind == TJL.AB || cacheKind == kind)
            {
                return stream;
            }
            Stream cached = JGL.I(stream);
            if (cached == null)
            {
                switch (cacheKind)
                {
                    case TJL.NIB:
                        cached = new BufferedStream(stream, bufferSize);
                        break;
                    case TJL.Zz:
                        cached = new TRK(stream, closeStream);
                        break;
                    default:
                        cached = stream;
                        break;
                }
            }
            return cached;
        }
        /// <summary>Возвращает кэшированный поток <see cref="TRK"/>.</summary>
        /// <param name="stream">Поток для выдачи.</param>
        /// <returns>Кэшированный поток <see cref="TRK"/>.</returns>
        public static Stream NHB(Stream stream)
        {
            return NHB(stream, true);
        }
        /// <summary>Оборачивает поток в кэшируемый поток, если это подходит для способа доступа.</summary>
        /// <param name="stream">Поток для выдачи.</param>
        /// <param name="options">Способ доступа.</param>
        /// <returns>Кэш.</returns>
        public static Stream NHB(Stream stream, FileOptions options)
        {
            if (options == FileOptions.None || ((options & FileOptions.RandomAccess) == FileOptions.RandomAccess && (options & FileOptions.WriteThrough) == FileOptions.None))
            {
                return NHB(stream);
            }
            return stream;
        }
        /// <summary>Диспозитор потока.</summary>
        /// <param name="disposing">Флаг, выполнять диспозицию или финализацию.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stream stream = baseStream;
                if (stream != null && closeStream)
                {
                    try
                    {
                        if (stream.CanWrite)
                        {
                            Flush();
                        }
                    }
                    finally
                    {
                        stream.Close();
                    }
                }
                cache.Close();
            }
            base.Dispose(disposing);
        }
        /// <summary>Возникает исключение, что объект уже закрыт.</summary>
        internal static void NHB()
        {
            throw new ObjectDisposedException(null, StringTable.Get(16284));
        }
        /// <summary>Если поток закрыт, то возникает исключение.</summary>
        private void ThrowIfDisposed()
        {
            if (baseStream == null)
            {
                NHB();
            }
        }
        /// <summary>Тип кэширования потока.</summary>
        /// <returns>Тип потока.</returns>
        public TJL HAB
        {
            get
            {
                return TJL.Zz;
            }
        }
        /// <summary>Проверяет наличие блока в кэше.</summary>
        /// <param name="block">Номер блока.</param>
        /// <returns>True, если блок есть в кэше и не требует загрузки.</returns>
        private bool IsBlockCached(int block)
        {
            object syncRoot = cacheMap.SyncRoot;
            Monitor.Enter(syncRoot);
            try
            {
                return cacheMap[block];
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }
        /// <summary>Кэширует блоки.</summary>
        /// <param name="firstBlock">Начальный индекс.</param>
        /// <param name="count">Количество.</param>
        /// <returns>Количество фактически закэшированных блоков. Если меньше 0, то произошла ошибка при чтении.</returns>
        private int CacheBlocks(int firstBlock, int count)
        {
            int i = count;
            long p = (long)firstBlock * (long)PageSize;
            if (baseStream.CanSeek)
            {
                baseStream.Position = p;
            }
            byte[] datas = CYK.I(PageSize * count);
            int r = KSK.Z(baseStream, datas, 0, PageSize * count);
            if (r > 0)
            {
                i = (r + PageSize - 1) / PageSize;
            }
            else
            {
                return -1;
            }
            object sync = cacheLock;
            Monitor.Enter(sync);
            try
            {
                cache.Position = p;
                cache.Write(datas, 0, r);
            }
            finally
            {
                Monitor.Exit(sync);
            }
            object syncDone = cacheMap.SyncRoot;
            Monitor.Enter(syncDone);
            try
            {
                for (int j = firstBlock; j < firstBlock + i; j++)
                {
                    cacheMap[j] = true;
                }
                if (cachedBlocks < cacheMap.Count)
                {
                    cachedBlocks += i;
                }
            }
            finally
            {
                Monitor.Exit(syncDone);
            }
            int v = (int)(System.Math.BigMul(cachedBlocks, 100) / cacheMap.Count);
            int t = Environment.TickCount;
            if (v > lastPercent && (t - lastTick) > 50)
            {
                lastTick = t;
                NHB(new ProgressChangedEventArgs(v, MXK.I));
            }
            return i;
        }
        /// <summary>Кэширует блоки.</summary>
        /// <param name="firstBlock">Начальный индекс.</param>
        /// <param name="count">Количество.</param>
        /// <returns>Количество фактически закэшированных блоков.</returns>
        private int CacheRange(int firstBlock, int count)
        {
            int i = 0;
            if (firstBlock >= 0 && count > 0)
            {
                int chunk = 16;
                int j = 0;
                while (j < count)
                {
                    int k = chunk;
                    if (j + chunk > count)
                    {
                        k = count - j;
                    }
                    int m = CacheBlocks(firstBlock + j, k);
                    if (m <= 0)
                    {
                        break;
                    }
                    j = j + m;
                    i = i + m;
                }
            }
            return i;
        }
        /// <summary>Кэширует данные на диск.</summary>
        /// <param name="firstBlock">Начальный блок для кэширования.</param>
        /// <param name="count">Количество блоков для кэширования.</param>
        /// <param name="total">Общее количество блоков данных.</param>
        private void CacheMissing(int firstBlock, int count, int total)
        {
            int i = -1;
            int j = System.Math.Min(count + firstBlock - 1, total - 1);
            for (int k = firstBlock; k <= j; k++)
            {
                ThrowIfDisposed();
                if (IsBlockCached(k))
                {
                    if (i >= 0)
                    {
                        int l = k - i;
                        CacheRange(i, l);
                    }
                    i = -1;
                }
                else if (i < 0)
                {
                    i = k;
                }
            }
            if (i >= 0)
            {
                CacheRange(i, j - i + 1);
            }
        }
        /// <summary>Кэширует данные на диск.</summary>
        /// <param name="offset">Начальная позиция.</param>
        /// <param name="count">Количество байт для кэширования.</param>
        private void CacheBytes(long offset, int count)
        {
            long end = offset + count;
            if (end > length)
            {
                end = length;
            }
            int start = (int)(offset / PageSize);
            long b = (long)start * (long)PageSize;
            int finish = (int)((end - b + PageSize - 1L) / PageSize);
            int n = cacheMap.Count;
            CacheMissing(start, finish, n);
        }
        /// <summary>Кэширует данные на диск.</summary>
        /// <param name="lastBlock">Индекс последнего блока для кэширования.</param>
        private void CacheUpTo(int lastBlock)
        {
            int j = cacheMap.Count;
            int count = System.Math.Min(lastBlock - cachedBlocks + 1, j);
            CacheMissing(cachedBlocks, count, j);
        }
        /// <summary>Кэширует на диск данные, необходимые для чтения заданного количества байт из текущей позиции.</summary>
        /// <param name="count">Количество байт для кэширования.</param>
        private void EnsureCached(int count)
        {
            ThrowIfDisposed();
            if (baseStream.CanSeek)
            {
                this.CacheBytes(position, count);
            }
            else
            {
                long end = position + count;
                if (end > length)
                {
                    end = length;
                }
                int index = (int)(end / PageSize);
                CacheUpTo(index);
            }
        }
        /// <summary>Читает заданное количество байт из текущего потока. Здесь принудительно чтение происходит с файла кэша.</summary>
        /// <param name="buffer">Указатель на буфер памяти.</param>
        /// <param name="count">Количество байт.</param>
        /// <returns>Фактическое количество прочитанных байт.</returns>
        public int UP(nint buffer, int count)
        {
            if(count <= 0)
            {
                return 0;
            }
            int result;
            object syncFile;
            syncFile = cacheLock;
            Monitor.Enter(syncFile);
            try
            {
                EnsureCached(count);
                cache.Seek(position, SeekOrigin.Begin);
                int y = cache.I(buffer, count);
                if (y > 0)
                {
                    position += y;
                }
                result = y;
            }
            finally
            {
                Monitor.Exit(syncFile);
            }
            return result;
        }
        /// <summary>Записывает данные в текущий поток и в файловый кэш.</summary>
        /// <param name="buffer">Указатель на буфер памяти.</param>
        /// <param name="count">Количество байт.</param>
        /// <returns>Количество записанных байт.</returns>
        public int WGB(nint buffer, int count)
        {
            int result = count;
            if (count > 0)
            {
                byte[] datas = CYK.I(count);
                System.Runtime.InteropServices.Marshal.Copy(buffer, datas, 0, count);
                baseStream.Seek(position, SeekOrigin.Begin);
                baseStream.Write(datas, 0, count);
                cache.Seek(position, SeekOrigin.Begin);
                cache.Z(buffer, count);
                position += result;
            }
            return result;
        }
        /// <summary>Читает блок из потока.</summary>
        /// <param name="buffer">Буфер для сохранения данных.</param>
        /// <param name="offset">Смещение относительно буфера.</param>
        /// <param name="count">Требуемое количество байт.</param>
        /// <returns>Количество фактически прочитанных байт.</returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0)
            {
                return 0;
            }
            if (offset >= 0)
            {
                if (offset < buffer.Length)
                {
                    object syncFile = cacheLock;
                    Monitor.Enter(syncFile);
                    try
                    {
                        EnsureCached(count);
                        cache.Seek(position, SeekOrigin.Begin);
                        int result = cache.Read(buffer, offset, count);
                        if (result > 0)
                        {
                            position += result;
                        }
                        return result;
                    }
                    finally
                    {
                        Monitor.Exit(syncFile);
                    }
                }
            }
            return 0;
        }
        /// <summary>Записывает данные в текущий поток.</summary>
        /// <param name="buffer">Буфер с данными.</param>
        /// <param name="offset">Смещение, откуда необходимо записывать данные.</param>
        /// <param name="count">Количество байт для записи.</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            ThrowIfDisposed();
            if (count > 0)
            {
                long pos = position;
                baseStream.Seek(pos, SeekOrigin.Begin);
                baseStream.Write(buffer, offset, count);
                cache.Seek(pos, SeekOrigin.Begin);
                cache.Write(buffer, offset, count);
                position += count;
            }
        }
        /// <summary>Устанавливает указатель в текущем потоке.</summary>
        /// <param name="offset">Относительное смещение.</param>
        /// <param name="origin">Источник для вычисления нового положения указателя.</param>
        /// <returns>Новая позиция указателя.</returns>
        public override long Seek(long offset, SeekOrigin origin)
        {
            if (!this.CanSeek)
            {
                throw new NotSupportedException(StringTable.Get(16343));
            }
            long o = position;
            long newPosition = o;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    newPosition = offset;
                    break;
                case SeekOrigin.Current:
                    newPosition += offset;
                    break;
                case SeekOrigin.End:
                    newPosition = length + offset;
                    break;
            }
            if (newPosition < 0L)
            {
                throw new System.IO.IOException(StringTable.Get(16130));
            }
            position = newPosition;
            return newPosition;
        }
        /// <summary>Устанавливает длину текущего потока.</summary>
        /// <param name="value">Необходимая длина.</param>
        public override void SetLength(long value)
        {
            length = value;
            baseStream.SetLength(value);
            cache.SetLength(value);
            cacheMap = new BitArray((int)((length + PageSize - 1L) / PageSize));
        }
        /// <summary>Генерирует событие изменения прогресса.</summary>
        /// <param name="e">Параметры события.</param>
        protected void NHB(ProgressChangedEventArgs e)
        {
            lastPercent = e.ProgressPercentage;
            ProgressChangedEventHandler handler = progressChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>Проверяет, поддерживается ли операция чтения.</summary>
        /// <returns>True, если операция чтения поддерживается.</returns>
        public override bool CanRead
        {
            get
            {
                ThrowIfDisposed();
                return baseStream.CanRead;
            }
        }
        /// <summary>Проверяет, поддерживается ли операция изменения положения указателя.</summary>
        /// <returns>True, если операция изменения положения указателя поддерживается.</returns>
        public override bool CanSeek
        {
            get
            {
                return CanRead;
            }
        }
        /// <summary>Проверяет, поддерживается ли операция записи.</summary>
        /// <returns>True, если операция записи поддерживается.</returns>
        public override bool CanWrite
        {
            get
            {
                ThrowIfDisposed();
                return baseStream.CanWrite;
            }
        }
        /// <summary>Записывает изменения из буфера в файл и сбрасывает буфер.</summary>
        public override void Flush()
        {
            ThrowIfDisposed();
            baseStream.Flush();
        }
        /// <summary>Получает длину текущего потока в байтах.</summary>
        public override long Length
        {
            get
            {
                ThrowIfDisposed();
                return baseStream.Length;
            }
        }
        /// <summary>Получает или устанавливает текущую позицию в потоке.</summary>
        public override long Position
        {
            get
            {
                return position;
            }
            set
            {
                Seek(value, SeekOrigin.Begin);
            }
        }
        /// <summary>Возникает, когда пользователю необходимо контролировать процесс построения информации о кэшировании.</summary>
        public event ProgressChangedEventHandler KAB
        {
            add
            {
                ProgressChangedEventHandler originalValue = progressChanged;
                ProgressChangedEventHandler previous;
                do
                {
                    previous = originalValue;
                    originalValue = Interlocked.CompareExchange<ProgressChangedEventHandler>(ref progressChanged, IGL.I(System.Delegate.Combine(previous, value)), originalValue);
                }
                while ((object)originalValue != (object)previous);
            }
            remove
            {
                ProgressChangedEventHandler originalValue = progressChanged;
                ProgressChangedEventHandler previous;
                do
                {
                    previous = originalValue;
                    originalValue = Interlocked.CompareExchange<ProgressChangedEventHandler>(ref progressChanged, IGL.I(System.Delegate.Remove(previous, value)), originalValue);
                }
                while ((object)originalValue != (object)previous);
            }
        }
    }
}
