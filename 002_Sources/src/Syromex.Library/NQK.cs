/*
 * Parses a serialized object graph from a stream into a VQK root, all inside the constructor. The
 * constructor layers TRK.NHB and JSK.NHB over the source, reads it with a big-endian reader and
 * calls Parse once, and its finally always closes the reader. An empty stream gives an empty VQK,
 * and a header accepted by MYK.I goes to the DRK parser as a whole. Any other stream is read as a
 * binary table: a 26-byte trailer at the end gives the widths, the object count, the top object
 * and where the offset table is. ReadObjectAt then decodes objects recursively through that table,
 * with the pending set catching reference cycles.
 */
using Syromex.Library;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ZALRELIN.Serialization;
namespace Syromex.Library
{
	internal class NQK
	{
		/// <summary>
		/// Epoch for stored dates: ReadDate adds the stored seconds to these UTC ticks.
		/// </summary>
		private static readonly DateTime referenceDate = new DateTime(2001, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar,
		DateTimeKind.Utc);
		public NQK(string I) : this(File.OpenRead(I), true)
		{
		}

		public NQK(Stream I) : this(I, false)
		{
		}

		public NQK(Stream I, bool Z)
		{
			this.reader = new BigEndianBinaryReader(JSK.NHB(TRK.NHB(I, Z), Z), Encoding.Default);
			try
			{
				this.Parse();
			}
			finally
			{
				// Runs whether Parse succeeds or throws: offsets is replaced by IBL.I and the
				// reader is closed and nulled. The source stream is closed only when Z is true, as
				// it is for the path constructor.
				this.offsets = IBL.I;
				if (this.reader != null)
				{
					this.reader.Close();
					this.reader = null;
				}
				if (Z)
				{
					I.Close();
				}
			}
		}

		private void Parse()
		{
			// Every entry in the offset table is relative to this position, not to the start of
			// the stream.
			this.startPosition = this.reader.BaseStream.Position;
			if (this.reader.BaseStream.Length == 0L)
			{
				this.root = new VQK();
				return;
			}
			// Up to 6 characters are read through a StreamReader that detects a byte order mark; a
			// shorter stream gives fewer, so header is only as long as num.
			char[] array = JWK.I(6);
			JSK jsk = JSK.NHB(this.reader.BaseStream, false);
			StreamReader streamReader = new StreamReader(jsk, true);
			int num = streamReader.Read(array, 0, 6);
			streamReader.Close();
			string header = new string(array, 0, num);
			if (MYK.I(header, StringTable.Get(14347)))
			{
				if (header.StartsWith(StringTable.Get(14360)))
				{
					// On the text path the stream is rewound to startPosition, DRK parses the
					// whole stream and its Z becomes the root.
					this.reader.BaseStream.Position = this.startPosition;
					this.root = new DRK(this.reader.BaseStream).Z;
					return;
				}
				throw new InvalidDataException(StringTable.Get(14363));
			}
			else
			{
				// Binary path: the two bytes at position 6, just after the six header bytes, are
				// decoded as the version string.
				this.reader.BaseStream.Position = 6L;
				string version = Encoding.UTF8.GetString(this.reader.ReadBytes(2));
				if (MYK.I(version, StringTable.Get(14402)))
				{
					throw new InvalidDataException(string.Format(StringTable.Get(14407), version));
				}
				// Trailer layout: byte 0 is the width of offset-table entries and byte 1 the width
				// of object references. Then come three big-endian 64-bit values: the object
				// count, the index of the top object and the position of the offset table.
				this.reader.BaseStream.Seek(-26L, SeekOrigin.End);
				byte[] array2 = this.reader.ReadBytes(26);
				byte b = array2[0];
				this.referenceSize = array2[1];
				ulong num3 = BigEndianBitConverter.ToUInt64(array2, 2);
				ulong num4 = BigEndianBitConverter.ToUInt64(array2, 10);
				ulong num5 = BigEndianBitConverter.ToUInt64(array2, 18);
				// The count has to fit an int array, and count times width may not exceed the
				// stream length, so a corrupt trailer fails before a huge allocation; e.g. 3
				// objects with 2-byte entries need 6 bytes.
				if (num3 > 2147483647UL)
				{
					throw new InvalidDataException(StringTable.Get(14470));
				}
				if (num3 * b > (ulong)this.reader.BaseStream.Length)
				{
					throw new FormatException(StringTable.Get(14497));
				}
				byte[] array3 = CYK.I((int)(num3 * b));
				this.reader.BaseStream.Seek((long)num5, SeekOrigin.Begin);
				// A short read of the offset table is treated as corrupt data.
				if (this.reader.Read(array3, 0, (int)DYK.I(array3)) != (int)DYK.I(array3))
				{
					throw new FormatException(StringTable.Get(14497));
				}
				this.offsets = new uint[(int)num3];
				for (int i = 0; i < this.offsets.Length; i++)
				{
					// Entry i spans b bytes starting at i*b; with b = 2, entry 3 is bytes 6 and 7,
					// widened to uint.
					this.offsets[i] = BigEndianBitConverter.ToUInt32(array3, i * (int)b, (int)b);
				}
				// Decoding starts at the top object; containers below it recurse through
				// ReadObjectAt.
				this.root = new VQK(this.ReadObjectAt((uint)num4));
				return;
			}
		}

		private object ReadObjectAt(uint index)
		{
			// Out-of-range indexes are rejected, and so is any index already on the current decode
			// path, so a reference cycle throws instead of recursing without end. The finally
			// removes the index again, so two siblings may still share one object.
			if (index >= (uint)this.offsets.Length || !this.pending.Add(index))
			{
				throw new FormatException(StringTable.Get(14497));
			}
			try
			{
				// Seeks to the object's offset added to startPosition; the caller's position is
				// not restored.
				this.reader.BaseStream.Seek(this.startPosition + (long)((ulong)this.offsets[(int)index]), SeekOrigin.Begin);
				WQK wqk;
				return this.ReadObject(out wqk);
			}
			finally
			{
				this.pending.Remove(index);
			}
		}

		private void EnsureAvailable(long size)
		{
			// Guards length-prefixed reads against sizes larger than the bytes left, including
			// negative sizes.
			if (size < 0L || size > this.reader.BaseStream.Length - this.reader.BaseStream.Position)
			{
				throw new FormatException(StringTable.Get(14497));
			}
		}

		private object ReadObject(out WQK type)
		{
			object result = MXK.I;
			// Marker byte: the high nibble selects the kind and the low nibble is a width code or
			// count; e.g. 0x5A splits into 0x50 and 10.
			byte b = this.reader.ReadByte();
			OQK oqk = (OQK)(b & 240);
			int i = (int)(b & 15);
			// A low nibble of 15 means the real count follows as a separate integer whose marker
			// must be of kind OQK.HB. That integer's own low nibble is the width code passed to
			// ReadInteger.
			if (i == 15)
			{
				byte countMarker = this.reader.ReadByte();
				if ((OQK)(countMarker & 240) != OQK.HB)
				{
					throw new FormatException(StringTable.Get(14546));
				}
				i = VQK.aat(this.ReadInteger((int)(countMarker & 15)));
			}
			switch (oqk)
			{
			// For this kind the low nibble selects true, false or null; any other value yields
			// WQK.I with the default result MXK.I.
			case OQK.I:
				switch ((OQK)i)
				{
				case OQK.FB:
					type = WQK.AB;
					result = true;
					break;
				case OQK.EB:
					type = WQK.AB;
					result = false;
					break;
				case OQK.I:
					type = WQK.Z;
					result = MXK.I;
					break;
				default:
					type = WQK.I;
					break;
				}
				break;
			case OQK.HB:
				type = WQK.BB;
				result = this.ReadInteger(i);
				break;
			case OQK.IB:
				type = WQK.CB;
				result = this.ReadReal(i);
				break;
			case OQK.JB:
				type = WQK.DB;
				result = this.ReadDate(i);
				break;
			case OQK.KB:
				type = WQK.EB;
				result = this.ReadData(i);
				break;
			case OQK.LB:
				type = WQK.FB;
				result = this.ReadAsciiString(i);
				break;
			case OQK.MB:
				type = WQK.FB;
				result = this.ReadUnicodeString(i);
				break;
			case OQK.OB:
				type = WQK.GB;
				result = new YQK(this.ReadInt32(i));
				break;
			case OQK.PB:
			case OQK.QB:
				type = WQK.HB;
				result = this.ReadArray(i);
				break;
			case OQK.RB:
				type = WQK.IB;
				result = this.ReadDictionary(i);
				break;
			default:
				type = WQK.I;
				// Unknown kinds skip i bytes and return MXK.I instead of throwing.
				this.reader.BaseStream.Seek((long)i, SeekOrigin.Current);
				result = MXK.I;
				break;
			}
			return result;
		}

		private int ReadInt32(int size)
		{
			// Width codes select 1, 2, 4, 8 or 16 bytes and the result is truncated to int. For 16
			// bytes the first 8 are read and discarded, and only the second half is kept.
			switch ((OQK)size)
			{
			case OQK.I:
				return (int)this.reader.ReadByte();
			case OQK.AB:
				return (int)this.reader.ReadUInt16();
			case OQK.BB:
				return (int)this.reader.ReadUInt32();
			case OQK.CB:
				return (int)this.reader.ReadInt64();
			case OQK.DB:
			{
				this.reader.ReadInt64();
				long num2 = this.reader.ReadInt64();
				return (int)num2;
			}
			default:
				throw new FormatException(StringTable.Get(14599));
			}
		}

		private object ReadInteger(int size)
		{
			// Same widths as ReadInt32, but the value keeps its own type: int, ushort, uint, long,
			// or an NSInt128 built from both 8-byte halves.
			switch ((OQK)size)
			{
			case OQK.I:
				return (int)this.reader.ReadByte();
			case OQK.AB:
				return this.reader.ReadUInt16();
			case OQK.BB:
				return this.reader.ReadUInt32();
			case OQK.CB:
				return this.reader.ReadInt64();
			case OQK.DB:
			{
				long num = this.reader.ReadInt64();
				long num2 = this.reader.ReadInt64();
				return new NSInt128((ulong)num, (ulong)num2);
			}
			default:
				throw new FormatException(StringTable.Get(14599));
			}
		}

		private object ReadReal(int size)
		{
			// Only the 4- and 8-byte width codes are accepted; smaller and larger codes throw with
			// different messages.
			switch ((OQK)size)
			{
			case OQK.I:
			case OQK.AB:
				throw new FormatException(StringTable.Get(14632));
			case OQK.BB:
				return this.reader.ReadSingle();
			case OQK.CB:
				return this.reader.ReadDouble();
			default:
				throw new FormatException(StringTable.Get(14657));
			}
		}

		private DateTime ReadDate(int size)
		{
			double num;
			switch ((OQK)size)
			{
			case OQK.I:
			case OQK.AB:
				throw new FormatException(StringTable.Get(14632));
			case OQK.BB:
				num = (double)this.reader.ReadSingle();
				break;
			case OQK.CB:
				num = (double)this.reader.ReadDouble();
				break;
			default:
				throw new FormatException(StringTable.Get(14682));
			}
			DateTime result;
			try
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds(num);
				// Ticks before the first representable instant, or past 3155378975999999999 (the
				// last tick of year 9999), are clamped to the first or last day. The clamped value
				// keeps the hour, minute, second and millisecond fields of the offset.
				long ticks = NQK.referenceDate.Ticks + timeSpan.Ticks;
				if (ticks < 0L)
				{
					result = new DateTime(1, 1, 1, (timeSpan.Hours > 0) ? timeSpan.Hours : (24 + timeSpan.Hours), timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds, DateTimeKind.Utc);
				}
				else if (ticks > 3155378975999999999L)
				{
					result = new DateTime(9999, 12, 31, (timeSpan.Hours > 0) ? timeSpan.Hours : (24 + timeSpan.Hours), timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds, DateTimeKind.Utc);
				}
				else
				{
					result = new DateTime(ticks, DateTimeKind.Utc);
				}
			}
			catch (Exception ex)
			{
				DateTime fallback = default(DateTime);
				TZK.I(ref fallback);
				result = fallback;
				Tracer.TraceException(ex);
			}
			return result;
		}

		private byte[] ReadData(int length)
		{
			// A length of zero or less returns an empty buffer without touching the stream.
			if (length <= 0)
			{
				return CYK.I(0);
			}
			this.EnsureAvailable((long)length);
			return this.reader.ReadBytes(length);
		}

		private string ReadAsciiString(int length)
		{
			if (length <= 0)
			{
				return string.Empty;
			}
			this.EnsureAvailable((long)length);
			return Encoding.UTF8.GetString(this.reader.ReadBytes(length));
		}

		private string ReadUnicodeString(int length)
		{
			if (length <= 0)
			{
				return string.Empty;
			}
			// The length counts UTF-16 code units, so the byte count is doubled; the long product
			// keeps the check from overflowing.
			this.EnsureAvailable((long)length * 2L);
			return Encoding.BigEndianUnicode.GetString(this.reader.ReadBytes(length * 2));
		}

		private RQK ReadArray(int count)
		{
			if (count != 0)
			{
				// The body is count references of referenceSize bytes each; e.g. 3 elements with
				// 2-byte references need 6 bytes.
				this.EnsureAvailable((long)count * (long)this.referenceSize);
			}
			RQK rqk = new RQK(count);
			if (count > 0)
			{
				// All references are read before any element is decoded, because ReadObjectAt
				// moves the stream position to each element.
				byte[] array = this.reader.ReadBytes(count * (int)this.referenceSize);
				for (int i = 0; i < count; i++)
				{
					uint num = BigEndianBitConverter.ToUInt32(array, i * (int)this.referenceSize, (int)this.referenceSize);
					rqk.Add(this.ReadObjectAt(num));
				}
			}
			return rqk;
		}

		private TQK ReadDictionary(int count)
		{
			if (count != 0)
			{
				// The body holds all key references followed by all value references, hence twice
				// count times referenceSize.
				this.EnsureAvailable(2L * (long)count * (long)this.referenceSize);
			}
			TQK tqk = new TQK(count);
			if (count > 0)
			{
				byte[] array = this.reader.ReadBytes(count * (int)this.referenceSize);
				byte[] array2 = this.reader.ReadBytes(count * (int)this.referenceSize);
				for (int i = 0; i < count; i++)
				{
					uint i2 = BigEndianBitConverter.ToUInt32(array, i * (int)this.referenceSize, (int)this.referenceSize);
					uint i3 = BigEndianBitConverter.ToUInt32(array2, i * (int)this.referenceSize, (int)this.referenceSize);
					// Each key is decoded as an object and turned into a string by FXK.I, and its
					// value is decoded through its own reference.
					string name = FXK.I(this.ReadObjectAt(i2));
					object value = this.ReadObjectAt(i3);
					tqk.Add(name, value);
				}
			}
			return tqk;
		}

		/// <summary>
		/// Root of the parsed graph, set only during construction.
		/// </summary>
		public VQK I
		{
			get
			{
				return this.root;
			}
		}

		/// <summary>
		/// Offset of each object relative to startPosition, indexed by object number.
		/// </summary>
		private uint[] offsets;

		/// <summary>
		/// Object indexes currently on the recursive decode path; see ReadObjectAt.
		/// </summary>
		private HashSet<uint> pending = new HashSet<uint>();

		/// <summary>
		/// Width in bytes of the references inside arrays and dictionaries, taken from trailer byte
		/// 1.
		/// </summary>
		private byte referenceSize;

		private long startPosition;

		private BigEndianBinaryReader reader;

		private VQK root;
	}
}
