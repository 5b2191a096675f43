/*
 * Value types that read native memory in place: single-byte booleans, pointers to UTF-8 text,
 * integer timestamps that use -1 as an empty marker, and read-only list views over contiguous
 * native arrays. Each vector struct holds three leading pointer-sized fields followed by first,
 * last and end pointers. Its enumerator, Count and indexer all walk from first up to but not
 * including last. None of the vectors owns its memory: Clear only moves last, nothing is freed,
 * and every read dereferences the stored pointers directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Holds a boolean in exactly one byte; any non-zero byte reads as true, so a ByteBool built
    /// from the byte 2 converts to true and prints True.
    /// </summary>
    public struct ByteBool
    {
        private byte value;

        public ByteBool(byte value)
        {
            this.value = value;
        }

        public ByteBool(bool value)
        {
            // Normalizes to 1 or 0, so a ByteBool created from true always stores 1.
            this.value = (byte)(value ? 1 : 0);
        }

        public static implicit operator bool(ByteBool value)
        {
            return value.value != 0;
        }

        public static implicit operator ByteBool(bool value)
        {
            return new ByteBool(value);
        }

        public override string ToString()
        {
            return (value != 0).ToString();
        }
    }

    /// <summary>
    /// Holds only a pointer, and the text is decoded again on every ToString or string conversion,
    /// so the pointed-to memory must stay valid while the struct is read.
    /// </summary>
    public struct CUTF8String
    {
        private IntPtr ptr;

        public CUTF8String(IntPtr ptr)
        {
            this.ptr = ptr;
        }

        public static implicit operator string(CUTF8String value)
        {
            return value.ToString();
        }

        public override string ToString()
        {
            // A zero pointer maps to null rather than an empty string, so two zero pointers
            // compare equal in CUTF8StringVector.IndexOf.
            if (this.ptr != IntPtr.Zero)
            {
                return Syromex.Library.StringUtils.FromUtf8Pointer(this.ptr);
            }
            return null;
        }

        public bool IsNullOrEmpty()
        {
            // Tests the pointer first so a zero pointer needs no decoding; otherwise the whole
            // string is decoded through the implicit conversion just to test its length.
            if (ptr == IntPtr.Zero)
            {
                return true;
            }
            return string.IsNullOrEmpty(this);
        }
    }

    /// <summary>
    /// Wraps a raw Unix-time value; -1 marks an absent time and converts to default(DateTime),
    /// 0001-01-01.
    /// </summary>
    public struct EpochDateTime
    {
        private long value;

        public EpochDateTime(long value)
        {
            this.value = value;
        }

        public static implicit operator DateTime(EpochDateTime value)
        {
            return value.ToDateTime(DateTimeKind.Utc);
        }

        public static implicit operator EpochDateTime(DateTime value)
        {
            return new EpochDateTime(Syromex.Library.DateTimeConverter.ToUnixTime(value));
        }

        public override string ToString()
        {
            // Formats in the machine's local time, so the text differs by time zone while Value
            // stays the same.
            return ToDateTime(DateTimeKind.Utc).ToLocalTime().ToString();
        }

        public long Value
        {
            get { return this.value; }
        }

        public DateTime ToDateTime(DateTimeKind kind)
        {
            // Only -1 is treated as absent; any other value, including 0, goes through the
            // converter.
            if (this.value != -1)
            {
                return Syromex.Library.DateTimeConverter.FromUnixTime(this.value);
            }
            return new DateTime();
        }
    }

    /// <summary>
    /// Slots are pointer-sized values read in place. The indexer does no bounds check, so index
    /// must lie in 0..Count-1. Its setter writes straight into native memory even though IsReadOnly
    /// reports true.
    /// </summary>
    public struct IntPtrVector : ICollection<IntPtr>, IEnumerable<IntPtr>, IEnumerable, IList<IntPtr>
    {
        class IntPtrVectorEnumerator : IEnumerator<IntPtr>
        {
            /// <summary>
            /// A copy of the vector struct taken when the enumerator is created, so a later Clear
            /// on the original does not shorten an enumeration already under way.
            /// </summary>
            IntPtrVector owner;
            unsafe IntPtr* pc;

            public IntPtrVectorEnumerator(IntPtrVector owner)
            {
                this.owner = owner;
                Reset();
            }

            unsafe public IntPtr Current
            {
                get { return *pc; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }

            unsafe public bool MoveNext()
            {
                pc++;
                return pc < owner.last;
            }

            unsafe public void Reset()
            {
                // Starts one slot before first so the first MoveNext lands exactly on first; when
                // first equals last, that first MoveNext already returns false.
                pc = owner.first - 1;
            }
        }

        /// <summary>
        /// These three fields reserve space so that first, last and end sit at fixed offsets under
        /// the default sequential struct layout; removing or reordering them shifts every later
        /// field.
        /// </summary>
        IntPtr unknown1;
        IntPtr unknown2;
        IntPtr unknown3;
        unsafe IntPtr* first;
        unsafe IntPtr* last;
        unsafe IntPtr* end;

        public unsafe int Count
        {
            get
            {
                // Distance in elements, e.g. first at 0x1000 and last at 0x1018 with 8-byte IntPtr
                // gives 3; if either pointer is null, Count is 0.
                if ((void*)last != (void*)null && (void*)first != (void*)null)
                {
                    return (int)(last - first);
                }
                return 0;
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Add(IntPtr item)
        {
            throw new NotSupportedException();
        }

        public unsafe void Clear()
        {
            // Only moves last back to first in this copy of the struct, making Count 0; the native
            // buffer is neither freed nor zeroed.
            last = first;
        }

        public bool Contains(IntPtr item)
        {
            foreach (IntPtr icurr in this)
            {
                // object.Equals boxes both values and compares the pointer values.
                if (object.Equals(icurr, item))
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(IntPtr[] array, int arrayIndex)
        {
            int i = arrayIndex;
            // Writes Count items starting at arrayIndex; if the array lacks room, the array store
            // throws IndexOutOfRangeException partway through.
            foreach (IntPtr icurr in this)
            {
                array[i] = icurr;
                i++;
            }
        }

        public IEnumerator<IntPtr> GetEnumerator()
        {
            return new IntPtrVectorEnumerator(this);
        }

        public bool Remove(IntPtr item)
        {
            throw new NotSupportedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new IntPtrVectorEnumerator(this);
        }

        public int IndexOf(IntPtr item)
        {
            int i = 0;
            foreach (IntPtr icurr in this)
            {
                if (icurr == item)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public void Insert(int index, IntPtr item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public unsafe IntPtr this[int index]
        {
            get { return first[index]; }
            set { first[index] = value; }
        }

        public unsafe IntPtr First
        {
            get
            {
                if ((void*)first != (void*)null)
                {
                    return *first;
                }
                return IntPtr.Zero;
            }
        }

        public unsafe IntPtr Last
        {
            get
            {
                if ((void*)last != (void*)null)
                {
                    // last points one past the final element, so the last item is last[-1]; a null
                    // last gives IntPtr.Zero.
                    return last[-1];
                }
                return IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Each slot holds the address of a native structure. Every read through the enumerator,
    /// indexer, First or Last marshals a new T from that address. Changes to a returned object
    /// therefore reach native memory only when assigned back through the indexer.
    /// </summary>
    public struct ClassVector<T> : ICollection<T>, IEnumerable<T>, IEnumerable, IList<T>
        where T : class
    {
        class ClassVectorEnumerator : IEnumerator<T>
        {
            ClassVector<T> owner;
            unsafe IntPtr* pc;

            public ClassVectorEnumerator(ClassVector<T> owner)
            {
                this.owner = owner;
                Reset();
            }

            unsafe public T Current
            {
                get
                {
                    // pc points at the slot, and *pc is the address of the structure that gets
                    // marshaled.
                    return (T)Marshal.PtrToStructure(*pc, typeof(T));
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }

            unsafe public bool MoveNext()
            {
                pc++;
                return pc < owner.last;
            }

            unsafe public void Reset()
            {
                pc = owner.first - 1;
            }
        }

        IntPtr unknown1;
        IntPtr unknown2;
        IntPtr unknown3;
        unsafe IntPtr* first;
        unsafe IntPtr* last;
        unsafe IntPtr* end;

        public unsafe int Count
        {
            get
            {
                if ((void*)last != (void*)null && (void*)first != (void*)null)
                {
                    return (int)(last - first);
                }
                return 0;
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public unsafe void Clear()
        {
            last = first;
        }

        public bool Contains(T item)
        {
            foreach (T icurr in this)
            {
                if (object.Equals(icurr, item))
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            int i = arrayIndex;
            foreach (T icurr in this)
            {
                array[i] = icurr;
                i++;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new ClassVectorEnumerator(this);
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ClassVectorEnumerator(this);
        }

        public int IndexOf(T item)
        {
            int i = 0;
            foreach (T icurr in this)
            {
                if (object.Equals(icurr, item))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public unsafe T this[int index]
        {
            get { return (T)Marshal.PtrToStructure(first[index], typeof(T)); }
            // Copies the object's fields into the memory the slot points to; fDeleteOld false
            // means nothing referenced by the old contents is freed, and the slot's address itself
            // does not change.
            set { Marshal.StructureToPtr(value, first[index], false); }
        }

        public unsafe T First
        {
            get
            {
                if ((void*)first != (void*)null)
                {
                    return (T)Marshal.PtrToStructure(*first, typeof(T));
                }
                return default(T);
            }
        }

        public unsafe T Last
        {
            get
            {
                if ((void*)last != (void*)null)
                {
                    return (T)Marshal.PtrToStructure(last[-1], typeof(T));
                }
                return default(T);
            }
        }
    }

    /// <summary>
    /// Same layout as IntPtrVector, but slots are 4-byte ints, so pointer arithmetic and Count step
    /// by 4 bytes per element.
    /// </summary>
    public struct IntVector : ICollection<int>, IEnumerable<int>, IEnumerable, IList<int>
    {
        class IntVectorEnumerator : IEnumerator<int>
        {
            IntVector owner;
            unsafe int* pc;

            public IntVectorEnumerator(IntVector owner)
            {
                this.owner = owner;
                Reset();
            }

            unsafe public int Current
            {
                get { return *pc; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }

            unsafe public bool MoveNext()
            {
                pc++;
                return pc < owner.last;
            }

            unsafe public void Reset()
            {
                pc = owner.first - 1;
            }
        }

        IntPtr unknown1;
        IntPtr unknown2;
        IntPtr unknown3;
        unsafe int* first;
        unsafe int* last;
        unsafe int* end;

        public unsafe int Count
        {
            get
            {
                if ((void*)last != (void*)null && (void*)first != (void*)null)
                {
                    return (int)(last - first);
                }
                return 0;
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Add(int item)
        {
            throw new NotSupportedException();
        }

        public unsafe void Clear()
        {
            last = first;
        }

        public bool Contains(int item)
        {
            foreach (int icurr in this)
            {
                if (icurr == item)
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(int[] array, int arrayIndex)
        {
            int i = arrayIndex;
            foreach (int icurr in this)
            {
                array[i] = icurr;
                i++;
            }
        }

        public IEnumerator<int> GetEnumerator()
        {
            return new IntVectorEnumerator(this);
        }

        public bool Remove(int item)
        {
            throw new NotSupportedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new IntVectorEnumerator(this);
        }

        public int IndexOf(int item)
        {
            int i = 0;
            foreach (int icurr in this)
            {
                if (icurr == item)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public void Insert(int index, int item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public unsafe int this[int index]
        {
            get { return first[index]; }
            set { first[index] = value; }
        }

        public unsafe int First
        {
            get
            {
                if ((void*)first != (void*)null)
                {
                    return *first;
                }
                // An empty vector with a null first reports 0, which cannot be told apart from a
                // stored 0.
                return 0;
            }
        }

        public unsafe int Last
        {
            get
            {
                if ((void*)last != (void*)null)
                {
                    return last[-1];
                }
                return 0;
            }
        }
    }

    /// <summary>
    /// Holds a raw value converted through the library's second-count converter pair; -1 marks no
    /// value and maps to default(DateTime).
    /// </summary>
    public struct Epoch2001DateTime
    {
        private long value;

        public Epoch2001DateTime(long value)
        {
            this.value = value;
        }

        public static implicit operator DateTime(Epoch2001DateTime value)
        {
            if (value.value != -1)
            {
                return Syromex.Library.DateTimeConverter.FromAppleSeconds(value.value);
            }
            return new DateTime();
        }

        public static implicit operator Epoch2001DateTime(DateTime value)
        {
            return new Epoch2001DateTime(Syromex.Library.DateTimeConverter.ToAppleSecondsInt64(value));
        }

        public override string ToString()
        {
            DateTime dateTime;
            if (value != -1)
            {
                // Unlike EpochDateTime.ToString, which shows local time, this formats the value
                // converted to UTC.
                dateTime = Syromex.Library.DateTimeConverter.FromAppleSeconds(value).ToUniversalTime();
            }
            else
            {
                dateTime = new DateTime();
            }
            return dateTime.ToString();
        }
    }

    /// <summary>
    /// Slots are CUTF8String structs one pointer wide, so pointer arithmetic steps one pointer per
    /// element and every item is a pointer to its own UTF-8 text.
    /// </summary>
    public struct CUTF8StringVector : ICollection<CUTF8String>, IEnumerable<CUTF8String>, IEnumerable, IList<CUTF8String>
    {
        class CUTF8StringVectorEnumerator : IEnumerator<CUTF8String>
        {
            CUTF8StringVector owner;
            unsafe CUTF8String* pc;

            public CUTF8StringVectorEnumerator(CUTF8StringVector owner)
            {
                this.owner = owner;
                Reset();
            }

            unsafe public CUTF8String Current
            {
                get { return *pc; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }

            unsafe public bool MoveNext()
            {
                pc++;
                return pc < owner.last;
            }

            unsafe public void Reset()
            {
                pc = owner.first - 1;
            }
        }

        IntPtr unknown1;
        IntPtr unknown2;
        IntPtr unknown3;
        unsafe CUTF8String* first;
        unsafe CUTF8String* last;
        unsafe CUTF8String* end;

        public unsafe int Count
        {
            get
            {
                if ((void*)last != (void*)null && (void*)first != (void*)null)
                {
                    return (int)(last - first);
                }
                return 0;
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Add(CUTF8String item)
        {
            throw new NotSupportedException();
        }

        public unsafe void Clear()
        {
            last = first;
        }

        public bool Contains(CUTF8String item)
        {
            foreach (CUTF8String icurr in this)
            {
                // object.Equals on two CUTF8String values compares their fields, meaning the
                // pointer addresses, so Contains matches the same pointer. IndexOf instead
                // compares decoded text and also matches equal strings stored at different
                // addresses.
                if (object.Equals(icurr, item))
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(CUTF8String[] array, int arrayIndex)
        {
            int i = arrayIndex;
            foreach (CUTF8String icurr in this)
            {
                array[i] = icurr;
                i++;
            }
        }

        public IEnumerator<CUTF8String> GetEnumerator()
        {
            return new CUTF8StringVectorEnumerator(this);
        }

        public bool Remove(CUTF8String item)
        {
            throw new NotSupportedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new CUTF8StringVectorEnumerator(this);
        }

        public int IndexOf(CUTF8String item)
        {
            int i = 0;
            foreach (CUTF8String icurr in this)
            {
                if ((string)icurr == (string)item)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public void Insert(int index, CUTF8String item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public unsafe CUTF8String this[int index]
        {
            get { return first[index]; }
            set { first[index] = value; }
        }

        public unsafe CUTF8String First
        {
            get
            {
                if ((void*)first != (void*)null)
                {
                    return *first;
                }
                // An empty vector yields a zero-pointer string, which converts to null.
                return new CUTF8String();
            }
        }

        public unsafe CUTF8String Last
        {
            get
            {
                if ((void*)last != (void*)null)
                {
                    return last[-1];
                }
                return new CUTF8String();
            }
        }
    }

    /// <summary>
    /// Elements are stored inline as records of Marshal.SizeOf(T) bytes, so first, last and end are
    /// byte pointers and item i starts at first + i*ItemSize. That size must equal the native
    /// element stride or every item after the first is misread.
    /// </summary>
    public struct StructVector<T> : ICollection<T>, IEnumerable<T>, IEnumerable, IList<T>
        where T : struct
    {
        class StructVectorEnumerator : IEnumerator<T>
        {
            StructVector<T> owner;
            unsafe byte* pc;

            public StructVectorEnumerator(StructVector<T> owner)
            {
                this.owner = owner;
                Reset();
            }

            unsafe public T Current
            {
                get
                {
                    return (T)Marshal.PtrToStructure((IntPtr)pc, typeof(T));
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }

            unsafe public bool MoveNext()
            {
                // Steps one whole record; Reset starts one record before first so the first
                // MoveNext lands on first.
                pc += owner.ItemSize;
                return pc < owner.last;
            }

            unsafe public void Reset()
            {
                pc = owner.first - owner.ItemSize;
            }
        }

        IntPtr unknown1;
        IntPtr unknown2;
        IntPtr unknown3;
        unsafe byte* first;
        unsafe byte* last;
        unsafe byte* end;

        public unsafe int Count
        {
            get
            {
                if ((void*)last != (void*)null && (void*)first != (void*)null)
                {
                    // Byte distance divided by record size, e.g. 48 bytes between first and last
                    // with a 12-byte T gives 4 items.
                    return (int)(last - first) / ItemSize;
                }
                return 0;
            }
        }

        internal int ItemSize
        {
            // Recomputed through Marshal.SizeOf on every call, including each MoveNext, Count and
            // indexer access.
            get { return Marshal.SizeOf(typeof(T)); }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public unsafe void Clear()
        {
            last = first;
        }

        public bool Contains(T item)
        {
            foreach (T icurr in this)
            {
                if (object.Equals(icurr, item))
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            int i = arrayIndex;
            foreach (T icurr in this)
            {
                array[i] = icurr;
                i++;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new StructVectorEnumerator(this);
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new StructVectorEnumerator(this);
        }

        public int IndexOf(T item)
        {
            int i = 0;
            foreach (T icurr in this)
            {
                if (object.Equals(icurr, item))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public unsafe T this[int index]
        {
            // With a 12-byte T, index 2 reads the record starting 24 bytes after first; no bounds
            // check is made.
            get { return (T)Marshal.PtrToStructure((IntPtr)(first + index * ItemSize), typeof(T)); }
            set { Marshal.StructureToPtr(value, (IntPtr)(first + index * ItemSize), false); }
        }

        public unsafe T First
        {
            get
            {
                if ((void*)first != (void*)null)
                {
                    return (T)Marshal.PtrToStructure((IntPtr)first, typeof(T));
                }
                return default(T);
            }
        }

        public unsafe T Last
        {
            get
            {
                if ((void*)last != (void*)null)
                {
                    // last minus one record size is the start of the final record.
                    return (T)Marshal.PtrToStructure((IntPtr)(last - ItemSize), typeof(T));
                }
                return default(T);
            }
        }
    }
}
