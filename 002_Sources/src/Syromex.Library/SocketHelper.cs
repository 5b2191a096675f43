using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Syromex.Library
{
	/// <include path='Docs/doc[@for="Syromex.Library.SocketHelper"]/ClassSummary/*' file='..\CodeDoc\Doc.xml'/>
	public static partial class SocketHelper
	{
		public const int MaxChunkSize   = 65536;
		public const int MaxMessageSize = 268435456;
		
		public static System.Net.Sockets.Socket CreateSocket(System.IntPtr handle, System.Net.Sockets.AddressFamily addressFamily, System.Net.Sockets.SocketType socketType, System.Net.Sockets.ProtocolType protocolType, bool isListening) {
			System.Net.Sockets.SocketInformation info = default(System.Net.Sockets.SocketInformation);
			QAL.I(ref info);
            info.Options = System.Net.Sockets.SocketInformationOptions.Connected;
            
			object[] values = NWK.I(5);
			values[0] = (int)addressFamily;
			values[1] = (int)socketType;
			values[2] = (int)protocolType;
			values[3] = isListening ? 1 : 0;
			values[4] = RAL.I(handle);
			
			object[] items = values;
            info.ProtocolInformation = SocketHelper.ByteConverter.Pack(StringTable.Get(9050), items);
            
            return new System.Net.Sockets.Socket(info);
        }
		
		public static int Write(this System.Net.Sockets.Socket socket, byte[] buffer, int offset, int count) {
            if (buffer == null) {
                throw new System.ArgumentNullException(StringTable.Get(9061));
            }
            if (offset < 0 || offset > DYK.I(buffer)) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(6432));
            }
            if (count < 0 || count > DYK.I(buffer) - offset) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(9074));
            }
            if (count > 0) {
                SendAll(socket, buffer, offset, count);
                return count;
            }
            return 0;
        }
		
		public static int ReadFully(this System.Net.Sockets.Socket socket, byte[] buffer, int offset, int count) {
            if (buffer == null) {
                throw new System.ArgumentNullException(StringTable.Get(9061));
            }
            if (offset < 0 || offset > DYK.I(buffer)) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(6432));
            }
            if (count < 0 || count > DYK.I(buffer) - offset) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(9074));
            }
            if (count > 0) {
                int chunkSize = count;
                if (count > MaxChunkSize) {
                    chunkSize = MaxChunkSize;    
                }
                int total = 0;
                while (true) {
                    int read = SocketHelper.Receive(socket, buffer, offset + total, System.Math.Min(chunkSize, count - total));
                    if (read > 0) {
                        total += read;
                        if (total >= count) {
                            break;
                        }
                        continue;
                    } else {
                        total = read;
                        break;
                    }
                }
                return total;
            }
            return 0;
        }
		
		public static void SendAll(this System.Net.Sockets.Socket socket, byte[] buffer, int offset, int count) {
            if (buffer == null) {
                throw new System.ArgumentNullException(StringTable.Get(9061));
            }
            if (offset < 0 || offset > DYK.I(buffer)) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(9085));
            }
            if (count < 0 || count > DYK.I(buffer) - offset) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(9152));
            }
            System.Net.Sockets.Socket target = socket;
            if (target == null) {
                throw new System.IO.IOException(StringTable.Get(9229));
            }
            try {
                int sent = 0;
                while (count - sent > 0) {
                    sent += target.Send(buffer, offset + sent, count - sent, System.Net.Sockets.SocketFlags.None);
                }
            } catch (System.Exception ex) {
                throw new System.IO.IOException(StringTable.Get(9264), ex);
            }
        }
		
		public static int Receive(this System.Net.Sockets.Socket socket, [In][Out]byte[] buffer, int offset, int count) {
            if (buffer == null) {
                throw new System.ArgumentNullException(StringTable.Get(9291));
            }
            if (offset < 0 || offset > DYK.I(buffer)) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(9085));
            }
            if (count < 0 || offset + count > DYK.I(buffer)) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(9152));
            }
            int received;
            System.Net.Sockets.Socket source = socket;
            if (source == null) {
                throw new System.IO.IOException(StringTable.Get(9229));
            }
            try {
                received = source.Receive(buffer, offset, count, System.Net.Sockets.SocketFlags.None);
            } catch (System.Exception ex) {
                throw new System.IO.IOException(StringTable.Get(9320), ex);
            }
            return received;
        }
        
		public static bool Write(this System.Net.Sockets.Socket socket, uint value) {
            byte[] bytes = BigEndianBitConverter.GetBytes(value);
            return SocketHelper.Write(socket, bytes, 0, DYK.I(bytes)) == DYK.I(bytes);
        }
        
        
		public static int ReadFully(this System.Net.Sockets.NetworkStream stream, byte[] buffer, int offset, int count) {
            if (buffer == null) {
                throw new System.ArgumentNullException(StringTable.Get(9061));
            }
            if (offset < 0 || offset > DYK.I(buffer)) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(6432));
            }
            if (count < 0 || count > DYK.I(buffer) - offset) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(9074));
            }
            if (count > 0) {
                int chunkSize = count;
                if (count > MaxChunkSize) {
                    chunkSize = MaxChunkSize;    
                }
                int total = 0;
                while (true) {
                    int read = stream.Read(buffer, offset + total, System.Math.Min(chunkSize, count - total));
                    if (read > 0) {
                        total += read;
                        if (total >= count) {
                            break;
                        }
                        continue;
                    } else {
                        total = read;
                        break;
                    }
                }
                return total;
            }
            return 0;
        }
       
		public static int Write(this System.Net.Sockets.NetworkStream stream, byte[] buffer, int offset, int count)
        {
            if (buffer == null) {
                throw new System.ArgumentNullException(StringTable.Get(9061));
            }
            if (offset < 0 || offset > DYK.I(buffer)) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(6432));
            }
            if (count < 0 || count > DYK.I(buffer) - offset) {
                throw new System.ArgumentOutOfRangeException(StringTable.Get(9074));
            }
            if (count > 0) {
                stream.Write(buffer, offset, count);
                return count;
            }
            return 0;
        }
		
		private abstract partial class ByteConverter
		{
			public abstract int ToInt32(byte[] value, int startIndex);
			public abstract long ToInt64(byte[] value, int startIndex);
			public abstract void CopyBytes(byte[] buffer, int index, int value);
			public abstract void CopyBytes(byte[] buffer, int index, long value);

            /// <include path='Docs/doc[@for="ByteConverter.ByteConverter()"]/Constructor/*' file='..\CodeDoc\Doc.xml'/>
			protected ByteConverter() {
            }

            private static readonly ByteConverter little = new LittleEndianConverter();
            public static readonly bool IsLittleEndian = System.BitConverter.IsLittleEndian;
            private static readonly ByteConverter big = new BigEndianConverter();
			
			private static int Align(int value, int alignment) {
				return (value + alignment - 1) / alignment * alignment;
			}
			
			internal void CheckByteArgument(byte[] value, int startIndex, int bytesRequired) {
				if (value == null) {
					throw new System.ArgumentNullException(StringTable.Get(9345));
				}
				if (startIndex < 0 || startIndex > DYK.I(value) - bytesRequired) {
					throw new System.ArgumentException(StringTable.Get(9354));
				}
			}
			
			public byte[] GetBytes(int value) {
				byte[] bytes = CYK.I(4);
                CopyBytes(bytes, 0, value);
                return bytes;
			}

            public byte[] GetBytes(long value) {
				byte[] bytes = CYK.I(8);
                CopyBytes(bytes, 0, value);
                return bytes;
			}

            public static byte[] Pack(string format, params object[] items) {
				int itemIndex = 0;
				PackContext context;
				PackContext newContext = new PackContext();
                newContext.Converter = little;
                newContext.Format = format;
                newContext.Position = 0;
                context = newContext;
                while (context.Position < format.Length) {
					object item;
					if (itemIndex < items.Length) {
						item = items[itemIndex];
					} else if (context.RepeatCount == 0) {
						item = null;
                    } else {
						break;
					}
                    int position = context.Position;
                    if (PackItem(context, item)) {
                        itemIndex++;
                        if (context.RepeatCount > 0) {
                            if (--context.RepeatCount > 0) {
                                context.Position = position;
                            } else {
                                context.Position++;
                            }
                        } else {
                            context.Position++;
                        }
                    } else {
                        context.Position++;
                    }
                }
                return context.ToArray();
			}

            public static byte[] Pack(string format, System.Collections.IEnumerable items) {
				PackContext context;
				PackContext newContext = new PackContext();
                newContext.Converter = little;
                newContext.Format = format;
                context = newContext;
                System.Collections.IEnumerator enumerator = items.GetEnumerator();
                bool hasItem = enumerator.MoveNext();
                context.Position = 0;
                while (context.Position < format.Length) {
					object item;
					if (hasItem) {
						item = enumerator.Current;
					} else if (context.RepeatCount == 0) {
						item = null;
                    } else {
						break;
					}
					int position = context.Position;
					if (PackItem(context, item)) {
						hasItem = enumerator.MoveNext();
						if (context.RepeatCount > 0) {
							if (--context.RepeatCount > 0) {
								context.Position = position;
							} else {
								context.Position++;
							}
						} else {
							context.Position++;
						}
					} else {
						context.Position++;
					}
                }
                return context.ToArray();
			}
			
			private static bool PackItem(PackContext context, object item) {
				switch (context.Format[context.Position]) {
					case 'i': {
						context.Append(context.Converter.GetBytes(System.Convert.ToInt32(item)));
						return true;
					}
					case 'l': {
						context.Append(context.Converter.GetBytes(System.Convert.ToInt64(item)));
						return true;
					}
					case 's': {
                        context.Append(context.Converter.GetBytes((int)System.Convert.ToInt16(item)));
						return true;
					}
					default: {
						throw new System.ArgumentException(String.Format(StringTable.Get(9369), context.Format[context.Position]));
					}
				}
			}
			
			private static bool PrepareRead(byte[] buffer, ref int index, int size, ref bool align) {
				if (align) {
					index = Align(index, size);
					align = false;
				}
				if (index + size > DYK.I(buffer)) {
					index = DYK.I(buffer);
				    return false;
				}
				return true;
			}
			
            public static ByteConverter Swapped {
				get {
					return System.BitConverter.IsLittleEndian ? big : little;
				}
			}

            public static ByteConverter Native {
				get {
					return System.BitConverter.IsLittleEndian ? little : big;
				}
			}

            public static ByteConverter Little {
				get {
					return little;
				}
			}
			
			private partial class LittleEndianConverter : ByteConverter
			{
                /// <include path='Docs/doc[@for="LittleEndianConverter.LittleEndianConverter()"]/Constructor/*' file='..\CodeDoc\Doc.xml'/>
				public LittleEndianConverter() {
                }
			}
			
			private class PackContext
			{
				public int Alignment;
				public byte[] Buffer;
				public ByteConverter Converter;
				public string Format;
				public int Position;
				private int length;
				public int RepeatCount;
								
				public PackContext()
				{
				
				}

				public void Append(byte[] bytes)
				{
					if (Buffer == null) {
						Buffer = bytes;
						length = DYK.I(bytes);
					} else {
						if (Alignment != 0) {
							if (Alignment == -1) {
								length = Align(length, DYK.I(bytes));
							} else {
								length = Align(length, Alignment);
							}
							Alignment = 0;
						}
						if (length + DYK.I(bytes) > DYK.I(Buffer)) {
							byte[] grown = CYK.I(Math.Max(length, 16) * 2 + DYK.I(bytes));
							Array.Copy(Buffer, grown, DYK.I(Buffer));
							Array.Copy(bytes, 0, grown, length, DYK.I(bytes));
							length += DYK.I(bytes);
							Buffer = grown;
						} else {
							Array.Copy(bytes, 0, Buffer, length, DYK.I(bytes));
							length += DYK.I(bytes);
						}
					}
				}

				public byte[] ToArray()
				{
					if (Buffer == null) {
						return CYK.I(0);
					}
					if (DYK.I(Buffer) != length) {
						byte[] result = CYK.I(length);
						Array.Copy(Buffer, result, length);
						return result;
					}
					return Buffer;
				}
			}
			
			private partial class BigEndianConverter : ByteConverter
			{
                /// <include path='Docs/doc[@for="BigEndianConverter.BigEndianConverter()"]/Constructor/*' file='..\CodeDoc\Doc.xml'/>
                public BigEndianConverter() {
                }
            }
        }
	}
}
