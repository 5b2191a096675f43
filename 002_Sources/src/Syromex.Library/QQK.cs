/*
 * Serializes a VQK root into the binary layout that NQK reads, all inside the constructor. Write
 * emits the header and sizes references from an upfront object count, then writes the graph
 * depth-first through AddObject. AddObject records each object's offset and shares one index among
 * equal scalar values through objectTable. Arrays and dictionaries reserve space for their child
 * references, write the children after it, then seek back to fill it in. The offset table and a
 * trailer that records the widths, the count, the root index and the table position come last.
 */
using Syromex.Library;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALRELIN.Serialization;
namespace Syromex.Library
{
	internal class QQK
	{
		public QQK(VQK I, string Z) : this(I, File.Create(Z), true)
		{
		}

		public QQK(VQK I, Stream Z) : this(I, Z, false)
		{
		}

		public QQK(VQK I, Stream Z, bool AB)
		{
			// Both options start on, and Write runs in this constructor, so these values are the
			// ones that shape the output.
			this.uniqueObjects = true;
			this.sortKeys = true;
			this.offsets = new List<uint>();
			// Keyed by value, so equal scalars resolve to one object index; ObjectComparer decides
			// what counts as equal.
			this.objectTable = new Dictionary<object, uint>(new QQK.ObjectComparer<object>());
			Stream stream = null;
			this.root = I;
			try
			{
				// Containers seek backwards to fill their reference slots, so a stream that cannot
				// seek gets a MemoryStream first and is copied into at the end.
				if (Z.CanSeek)
				{
					this.writer = new BigEndianBinaryWriter(QQK.WrapStream(Z, AB), Encoding.Default);
				}
				else
				{
					stream = new MemoryStream();
					this.writer = new BigEndianBinaryWriter(stream, Encoding.Default);
				}
				this.output = this.writer.BaseStream;
				this.Write();
			}
			finally
			{
				// Runs even if Write throws: any buffered output is copied to Z by KSK.I, and the
				// writer is closed. Z is closed only when AB is true, and the working state is
				// dropped.
				if (stream != null)
				{
					stream.Position = 0L;
					KSK.I(stream, Z);
				}
				this.writer.Close();
				if (AB)
				{
					Z.Close();
				}
				this.writer = null;
				this.output = null;
				this.objectTable = null;
				this.offsets = null;
			}
		}

		private static Stream WrapStream(Stream stream, bool leaveOpen)
		{
			JSK jksk = JSK.NHB(stream, leaveOpen);
			// The JSK wrapper gets a 16384-byte BufferedStream around it only when FQK.I returns
			// the default TJL.
			if (FQK.I(stream) == default(TJL))
			{
				return new BufferedStream(jksk, 16384);
			}
			return jksk;
		}

		private void Write()
		{
			// Flushing first makes Position include all earlier writes; every recorded offset is
			// relative to startPosition.
			this.writer.Flush();
			this.startPosition = this.output.Position;
			byte[] bytes = Encoding.UTF8.GetBytes(StringTable.Get(14707));
			this.writer.Write(bytes);
			// The width is chosen from a count taken before any sharing of values, e.g. 300
			// objects give 2-byte references and 70000 give 4.
			int num = QQK.CountObjects(this.root);
			this.referenceSize = QQK.GetSize(num);
			uint num2 = this.AddObject(this.root.Z);
			// The real number of objects written, after sharing, which goes into the trailer.
			num = this.offsets.Count;
			long position = this.output.Position;
			// Offset-table entries are sized by the table's own position, which lies past every
			// object offset; e.g. a table starting at 1000 uses 2-byte entries.
			int num3 = QQK.GetSize(position);
			foreach (uint value in this.offsets)
			{
				this.writer.Write(BigEndianBitConverter.GetBytes(value, num3));
			}
			// These six zero bytes and the 26 that follow make a 32-byte trailer; NQK reads only
			// the last 26.
			this.writer.Write(0U);
			this.writer.Write((ushort)0);
			this.writer.Write((byte)num3);
			this.writer.Write((byte)this.referenceSize);
			this.writer.Write((long)num);
			this.writer.Write((long)((ulong)num2));
			this.writer.Write(position);
			this.writer.Flush();
			// Total bytes from startPosition through the trailer, exposed through I.
			this.length = this.output.Position - this.startPosition;
		}

		/// <summary>
		/// Smallest of 1, 2, 4 or 8 bytes that hold the value unsigned; negatives take 8.
		/// </summary>
		private static int GetSize(NSInt128 value)
		{
			if (value > uint.MaxValue || value < 0)
			{
				return 8;
			}
			if (value > 65535)
			{
				return 4;
			}
			if (value > 255)
			{
				return 2;
			}
			return 1;
		}

		/// <summary>
		/// Same rule for long: e.g. 256 gives 2, 70000 gives 4 and -1 gives 8.
		/// </summary>
		private static int GetSize(long value)
		{
			if (value > (long)uint.MaxValue || value < 0L)
			{
				return 8;
			}
			if (value > 65535L)
			{
				return 4;
			}
			if (value > 255L)
			{
				return 2;
			}
			return 1;
		}

		/// <summary>
		/// An int that is not negative never needs 8 bytes; a negative one returns 8, which
		/// WriteInt rejects by throwing.
		/// </summary>
		private static int GetSize(int value)
		{
			if (value < 0)
			{
				return 8;
			}
			if (value > 65535)
			{
				return 4;
			}
			if (value > 255)
			{
				return 2;
			}
			return 1;
		}

		/// <summary>
		/// Counts the objects the graph will produce: 1 per scalar, while arrays, dictionaries and
		/// UIDs go to their typed overloads through MBL, KBL and SBL.
		/// </summary>
		private static int CountObjects(object value)
		{
			int num = 0;
			switch (VQK.I(value))
			{
			case WQK.HB:
				num += QQK.CountObjects(MBL.I(value));
				break;
			case WQK.IB:
				num += QQK.CountObjects(KBL.I(value));
				break;
			case WQK.GB:
				num += QQK.CountObjects(SBL.I(value));
				break;
			default:
				num++;
				break;
			}
			return num;
		}

		private static int CountObjects(VQK value)
		{
			return QQK.CountObjects(value.Z);
		}

		private static int CountObjects(RQK value)
		{
			int num = 1;
			foreach (object obj in value)
			{
				num += QQK.CountObjects(obj);
			}
			return num;
		}

		/// <summary>
		/// A dictionary whose only key is StringTable.Get(14724) is written as a single UID and
		/// counts 1. Any other dictionary counts 1, plus 1 per key, plus its values; e.g. {a:1,
		/// b:[2]} gives 1 + 2 + 1 + 2 = 6.
		/// </summary>
		private static int CountObjects(TQK value)
		{
			int num = 1;
			if (value.Count != 1 || !value.ContainsKey(StringTable.Get(14724)))
			{
				foreach (object obj in value.Values)
				{
					num += QQK.CountObjects(obj);
				}
				num += value.Count;
			}
			return num;
		}

		private static int CountObjects(YQK value)
		{
			return 1;
		}

		private void WriteObjectData(object value)
		{
			WQK wqk = VQK.I(value);
			this.WriteObjectData(value, wqk);
		}

		/// <summary>
		/// A dictionary that TryWriteUidDictionary does not take becomes a full dictionary; kinds
		/// not listed here write nothing.
		/// </summary>
		private void WriteObjectData(object value, WQK type)
		{
			switch (type)
			{
			case WQK.AB:
				this.WriteBoolean(value);
				return;
			case WQK.BB:
				this.WriteInteger(value);
				return;
			case WQK.CB:
				this.WriteReal(value);
				return;
			case WQK.DB:
				this.WriteDate(value);
				return;
			case WQK.EB:
				this.WriteData(value);
				return;
			case WQK.FB:
				this.WriteString(value);
				return;
			case WQK.GB:
				this.WriteUid(value);
				return;
			case WQK.HB:
				this.WriteArray(value);
				return;
			case WQK.IB:
				if (!this.TryWriteUidDictionary(value))
				{
					this.WriteDictionary(value);
					return;
				}
				break;
			case WQK.Z:
				this.WriteNull(value);
				break;
			default:
				return;
			}
		}

		private uint AddObject(object value)
		{
			WQK wqk = VQK.I(value);
			uint num = 0U;
			// Only integers, reals, dates, strings, data and UIDs are shared; containers, booleans
			// and null get a new index every time. TryGetValue leaves 0 when a value is absent,
			// and 0 is treated as absent.
			bool flag = this.uniqueObjects && (wqk == WQK.BB || wqk == WQK.CB || wqk == WQK.DB || wqk == WQK.FB || wqk == WQK.EB || wqk == WQK.GB);
			if (flag)
			{
				this.objectTable.TryGetValue(value, out num);
			}
			if (num != 0U)
			{
				return num;
			}
			// The offset and index are assigned before the data is written, so a container gets a
			// lower index than everything it holds.
			uint num2 = (uint)(this.output.Position - this.startPosition);
			uint num3 = this.objectCount;
			this.offsets.Add(num2);
			this.objectCount += 1U;
			if (flag)
			{
				this.objectTable.Add(value, num3);
			}
			this.WriteObjectData(value, wqk);
			return num3;
		}

		private void WriteMarker(OQK marker, int count)
		{
			// Counts 0 to 14 fit the low nibble. Larger counts set the nibble to 15 and append an
			// integer; e.g. 20 writes marker|0x0F, then the OQK.HB byte, then 0x14.
			if (count >= 0 && count < 15)
			{
				marker = (OQK)((byte)((byte)marker | (byte)count));
				this.writer.Write((byte)marker);
				return;
			}
			marker = (OQK)((byte)((byte)marker | 15));
			this.writer.Write((byte)marker);
			this.WriteCountInteger(count);
		}

		private void WriteNull(object value)
		{
			OQK i = OQK.I;
			this.writer.Write((byte)i);
		}

		private void WriteBoolean(object value)
		{
			OQK oqk;
			if ((bool)value)
			{
				oqk = OQK.FB;
			}
			else
			{
				oqk = OQK.EB;
			}
			oqk = (OQK)((byte)((byte)oqk | 0));
			this.writer.Write((byte)oqk);
		}

		private void WriteCountInteger(int value)
		{
			OQK oqk = OQK.HB;
			// The width code in the low nibble is 0 for 1 byte, 1 for 2 and 2 for 4, the same
			// codes ReadInteger decodes.
			int num = QQK.GetSize(value);
			switch (num)
			{
			case 1:
				oqk = (OQK)((byte)((byte)oqk | 0));
				this.writer.Write((byte)oqk);
				this.writer.Write((byte)value);
				break;
			default:
				if (num != 2)
				{
					if (num == 4)
					{
						oqk = (OQK)((byte)((byte)oqk | 2));
						this.writer.Write((byte)oqk);
						this.writer.Write(value);
					}
				}
				else
				{
					oqk = (OQK)((byte)((byte)oqk | 1));
					this.writer.Write((byte)oqk);
					this.writer.Write((short)value);
				}
				break;
			}
		}

		private void WriteInt(int value, OQK marker)
		{
			// Used for UIDs: only widths of 1, 2 or 4 bytes are written, and a negative value,
			// which sizes to 8, throws.
			switch (QQK.GetSize(value))
			{
			case 1:
				marker = (OQK)((byte)((byte)marker | 0));
				this.writer.Write((byte)marker);
				this.writer.Write((byte)value);
				return;
			case 2:
				marker = (OQK)((byte)((byte)marker | 1));
				this.writer.Write((byte)marker);
				this.writer.Write((ushort)value);
				return;
			case 4:
				marker = (OQK)((byte)((byte)marker | 2));
				this.writer.Write((byte)marker);
				this.writer.Write((uint)value);
				return;
			default:
				throw new InvalidDataException(StringTable.Get(14737));
			}
		}

		private void WriteLong(long value, OQK marker)
		{
			// Width codes 0 to 3 stand for 1, 2, 4 and 8 bytes; a negative value always takes 8
			// bytes written as ulong, so -1 gives marker|3 and eight 0xFF bytes.
			switch (QQK.GetSize(value))
			{
			case 1:
				marker = (OQK)((byte)((byte)marker | 0));
				this.writer.Write((byte)marker);
				this.writer.Write((byte)value);
				return;
			case 2:
				marker = (OQK)((byte)((byte)marker | 1));
				this.writer.Write((byte)marker);
				this.writer.Write((ushort)value);
				return;
			case 4:
				marker = (OQK)((byte)((byte)marker | 2));
				this.writer.Write((byte)marker);
				this.writer.Write((uint)value);
				return;
			case 8:
				marker = (OQK)((byte)((byte)marker | 3));
				this.writer.Write((byte)marker);
				this.writer.Write((ulong)value);
				return;
			default:
				throw new InvalidDataException(StringTable.Get(14737));
			}
		}

		private void WriteInt128(NSInt128 value, OQK marker)
		{
			// Each width narrows the value through OBL, PBL, QBL or RBL; the 16-byte case writes
			// High and then Lo.
			switch (QQK.GetSize(value))
			{
			case 1:
				marker = (OQK)((byte)((byte)marker | 0));
				this.writer.Write((byte)marker);
				this.writer.Write(OBL.I(value));
				return;
			case 2:
				marker = (OQK)((byte)((byte)marker | 1));
				this.writer.Write((byte)marker);
				this.writer.Write(PBL.I(value));
				return;
			case 4:
				marker = (OQK)((byte)((byte)marker | 2));
				this.writer.Write((byte)marker);
				this.writer.Write(QBL.I(value));
				return;
			case 8:
				marker = (OQK)((byte)((byte)marker | 3));
				this.writer.Write((byte)marker);
				this.writer.Write(RBL.I(value));
				return;
			case 16:
				marker = (OQK)((byte)((byte)marker | 4));
				this.writer.Write((byte)marker);
				this.writer.Write(value.High);
				this.writer.Write(value.Lo);
				return;
			default:
				throw new InvalidDataException(StringTable.Get(14737));
			}
		}

		private void WriteInteger(object value)
		{
			OQK z = OQK.HB;
			// A non-null result from NBL.I marks an NSInt128; every other integer is widened to
			// long by VQK.aas.
			if (NBL.I(value) != null)
			{
				this.WriteInt128((NSInt128)value, z);
				return;
			}
			this.WriteLong(VQK.aas(value), z);
		}

		private void WriteUid(object value)
		{
			OQK z = OQK.OB;
			this.WriteInt(VQK.aat(value), z);
		}

		private void WriteReal(object value)
		{
			// A float writes 4 bytes with code 2; double and decimal write 8 bytes with code 3,
			// decimal converted to double; any other type writes nothing.
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode != TypeCode.Single)
			{
				if (typeCode != TypeCode.Double)
				{
					if (typeCode != TypeCode.Decimal)
					{
						return;
					}
				}
				OQK oqk = (OQK)((byte)((byte)OQK.IB | 3));
				this.writer.Write((byte)oqk);
				this.writer.Write(Convert.ToDouble(value));
				return;
			}
			OQK oqk2 = (OQK)((byte)((byte)OQK.IB | 2));
			this.writer.Write((byte)oqk2);
			this.writer.Write(Convert.ToSingle(value));
		}

		private void WriteString(object value)
		{
			string text = BXK.I(value);
			// Any character above 0x7F switches to UTF-16 big-endian with a count of 16-bit units,
			// so "é" gives 2 bytes and a count of 1. Otherwise the count is the byte length of the
			// UTF-8 bytes.
			if (this.IsUnicode(text))
			{
				byte[] bytes = Encoding.BigEndianUnicode.GetBytes(text);
				this.WriteMarker(OQK.MB, (int)DYK.I(bytes) / 2 + (int)DYK.I(bytes) % 2);
				this.writer.Write(bytes);
				return;
			}
			byte[] bytes2 = Encoding.UTF8.GetBytes(text);
			this.WriteMarker(OQK.LB, (int)DYK.I(bytes2));
			this.writer.Write(bytes2);
		}

		private bool IsUnicode(string value)
		{
			bool result = false;
			string text = value;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c > '\u007f')
				{
					result = true;
					break;
				}
			}
			return result;
		}

		private void WriteDate(object value)
		{
			OQK oqk = OQK.JB;
			// Dates always take the 8-byte form, as seconds from DateTimeConverter.ToAppleSeconds.
			double num = DateTimeConverter.ToAppleSeconds(Convert.ToDateTime(value));
			oqk = (OQK)((byte)((byte)oqk | 3));
			this.writer.Write((byte)oqk);
			this.writer.Write(num);
		}

		private void WriteData(object value)
		{
			byte[] array = RWK.I(value);
			this.WriteMarker(OQK.KB, (int)DYK.I(array));
			this.writer.Write(array);
		}

		private void WriteArray(object value)
		{
			RQK rqk = MBL.I(value);
			this.WriteMarker(OQK.PB, rqk.Count);
			// Leaves a gap of Count*referenceSize bytes after the marker and writes each element's
			// subtree past it, collecting indexes as they come back. It then seeks back to fill
			// the gap and returns to the end; e.g. 3 elements with 1-byte references leave a
			// 3-byte gap.
			long position = this.output.Position;
			byte[] array = CYK.I(rqk.Count * this.referenceSize);
			this.output.Position = position + (long)DYK.I(array);
			int num = 0;
			foreach (object obj in rqk)
			{
				uint num2 = this.AddObject(obj);
				BigEndianBitConverter.I(num2, array, num * this.referenceSize, this.referenceSize);
				num++;
			}
			long position2 = this.output.Position;
			this.output.Position = position;
			this.writer.Write(array);
			this.output.Position = position2;
		}

		private void WriteDictionary(object value)
		{
			TQK tqk = KBL.I(value);
			int count = tqk.Count;
			this.WriteMarker(OQK.RB, count);
			long position = this.output.Position;
			byte[] array = CYK.I(count * this.referenceSize);
			byte[] array2 = CYK.I(count * this.referenceSize);
			// The gap holds the key slots followed by the value slots, the order ReadDictionary
			// reads them in.
			this.output.Position = position + (long)DYK.I(array) + (long)DYK.I(array2);
			KeyValuePair<string, object>[] array3 = new List<KeyValuePair<string, object>>(tqk).ToArray();
			// Sorting with TQK.SQK makes the key order in the output follow that comparer, not the
			// dictionary's own enumeration order.
			if (this.sortKeys)
			{
				Array.Sort<KeyValuePair<string, object>>(array3, new TQK.SQK());
			}
			int num = 0;
			KeyValuePair<string, object>[] array4 = array3;
			for (int i = 0; i < array4.Length; i++)
			{
				KeyValuePair<string, object> keyValuePair = array4[i];
				// Every key is added before any value, so key objects get lower indexes than their
				// values.
				uint num2 = this.AddObject(keyValuePair.Key);
				BigEndianBitConverter.I(num2, array, num * this.referenceSize, this.referenceSize);
				num++;
			}
			num = 0;
			KeyValuePair<string, object>[] array5 = array3;
			for (int j = 0; j < array5.Length; j++)
			{
				KeyValuePair<string, object> keyValuePair2 = array5[j];
				uint num3 = this.AddObject(keyValuePair2.Value);
				BigEndianBitConverter.I(num3, array2, num * this.referenceSize, this.referenceSize);
				num++;
			}
			long position2 = this.output.Position;
			this.output.Position = position;
			this.writer.Write(array);
			this.writer.Write(array2);
			this.output.Position = position2;
		}

		private bool TryWriteUidDictionary(object value)
		{
			TQK tqk = KBL.I(value);
			// Instead of a dictionary, the value under StringTable.Get(14724) is written as a UID
			// marker.
			if (tqk.Count == 1)
			{
				object i;
				if (tqk.TryGetValue(StringTable.Get(14724), out i))
				{
					OQK z = OQK.OB;
					this.WriteInt(VQK.aat(i), z);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Turns sharing of equal scalar values on or off; the constructor has already written, so
		/// a change afterwards does not alter its output.
		/// </summary>
		public bool Z
		{
			get
			{
				return this.uniqueObjects;
			}
			set
			{
				this.uniqueObjects = value;
			}
		}

		/// <summary>
		/// Turns key sorting on or off; like Z, it only matters before Write runs in the
		/// constructor.
		/// </summary>
		public bool AB
		{
			get
			{
				return this.sortKeys;
			}
			set
			{
				this.sortKeys = value;
			}
		}

		public long I
		{
			get
			{
				return this.length;
			}
		}

		private VQK root;

		private BigEndianBinaryWriter writer;

		private Stream output;

		private long startPosition;

		private long length;

		/// <summary>
		/// Bytes per object reference, fixed in Write before any object is added.
		/// </summary>
		private int referenceSize;

		/// <summary>
		/// Index the next new object receives, which stays equal to offsets.Count.
		/// </summary>
		private uint objectCount;

		private bool uniqueObjects;

		private bool sortKeys;

		private List<uint> offsets;

		private Dictionary<object, uint> objectTable;
		/// <summary>
		/// Values of different WQK kinds never match. Data values compare with MOK.I over QWK.I of
		/// each side, and every other kind uses object.Equals; hashing uses the object's own
		/// GetHashCode.
		/// </summary>
		private class ObjectComparer<T> : EqualityComparer<T>
		{
			public ObjectComparer()
			{
			}
			public override bool Equals(T x, T y)
			{
				WQK wqk = VQK.I(x);
				WQK wqk2 = VQK.I(y);
				bool result;
				if (wqk == wqk2)
				{
					if (wqk != WQK.EB)
					{
						result = object.Equals(x, y);
					}
					else
					{
						result = MOK.I(QWK.I(x), QWK.I(y));
					}
				}
				else
				{
					result = false;
				}
				return result;
			}

			public override int GetHashCode(T obj)
			{
				return obj.GetHashCode();
			}
		}
	}
}
