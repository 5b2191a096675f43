using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;


namespace Syromex.Library {

	public partial class MappedMemoryStream : Stream {
	 #region PInvoke
	 [DllImport("System", EntryPoint = "munmap", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	 static extern int munmap(IntPtr address, IntPtr length);

	 [DllImport("kernel32.dll", EntryPoint = "UnmapViewOfFile", CharSet = CharSet.Auto)]
	 static extern Boolean UnmapViewOfFile(IntPtr address);
	 #endregion

	 internal static readonly Int32 granularity = 65536;

	 internal static readonly Int32 viewUnit;

	 internal const Int32 MegaByte = 1024 * 1024;

	 IntPtr fileHandle;
	 String mapName;
	 Int32 attributes;
	 QRK protection;
	 RRK options;
	 SRK access;

	 IntPtr mappingHandle;
	 Int64 position;

	 Int64 length;
	 Int64 viewOffset;
	 Int64 viewSize;
	 IntPtr viewAddress;

	 FileStream backingFile;

	 static readonly IntPtr InvalidHandleValue = OAL.I(-1);
	 const Int32 OutOfMemoryErrorCode = 12;
	 const Int32 PageSizeConfigName = 29;
	 static readonly IntPtr MapFailed = OAL.I(-1);
	 const Int32 CommitmentLimitErrorCode = 1455;

  static MappedMemoryStream() {
   MappedMemoryStream.granularity = MappedMemoryStream.SystemGranularity;
   MappedMemoryStream.viewUnit = MappedMemoryStream.granularity;
  }

  public MappedMemoryStream(Int64 length) : this(InvalidHandleValue, null, 0, QRK.Z, RRK.I, SRK.CB, length) { }

	 public MappedMemoryStream(QRK protection, RRK options, SRK access, Int64 length) : this(InvalidHandleValue, null, 0, protection, options, access, length) { }

	 public MappedMemoryStream(IntPtr fileHandle, String mapName, Int32 attributes, QRK protection, RRK options, SRK access, Int64 length) {
	  mappingHandle = InvalidHandleValue;

	  this.fileHandle = fileHandle;
	  this.mapName = mapName;
	  this.attributes = attributes;
	  this.options = options;
	  this.protection = protection;
	  this.access = access;
	  this.length = length;

	  if(fileHandle != InvalidHandleValue || length > 0) this.Create();
	 }

	 public static Int32 SystemGranularity {
		 get {
		  WOK info = default(WOK);

		  if(OperatingSystemInfo.IsWindowsOS) {
		   HGL.I(ref info);
		   OperatingSystemInfo.GetNativeSystemInfo(ref info);

		   return info.BB;
		  }
		  if(OperatingSystemInfo.IsMacOSX) return I(PageSizeConfigName);
		  return 4096;

		 }
		}

		void Create() {
		 Int64 size = (this.length + MappedMemoryStream.granularity - 1) / MappedMemoryStream.granularity * MappedMemoryStream.granularity; // calculate the number of bytes for the file mapping object
		 this.mappingHandle = this.CreateMapping(this.fileHandle, size);

  if(NAL.I(this.fileHandle, InvalidHandleValue)) {
		  if(NAL.I(this.mappingHandle, IntPtr.Zero) || NAL.I(this.mappingHandle, InvalidHandleValue)) {
		   if(NAL.I(this.viewAddress, IntPtr.Zero)) this.CreateBackingFile(size);
		  }
		 }

		 if(NAL.I(this.mappingHandle, IntPtr.Zero) || NAL.I(this.mappingHandle, InvalidHandleValue)) { // create a file mapping object failed
		  if(NAL.I(this.viewAddress, IntPtr.Zero)) {
		   var error = Marshal.GetLastWin32Error();
		   throw new Win32Exception(error);
		  }
		 }
		}

		void CreateBackingFile(Int64 size) {
		 String name = this.GetBackingFileName(size);

  this.backingFile = File.Create(name, MappedMemoryStream.granularity, FileOptions.DeleteOnClose);

		 File.SetAttributes(name, FileAttributes.Hidden | FileAttributes.Temporary | FileAttributes.SparseFile);

		 this.mappingHandle = this.CreateMapping(this.backingFile.SafeFileHandle.DangerousGetHandle(), size);

		 if(!OperatingSystemInfo.IsWindowsOS) this.backingFile.SetLength(size);
		}

		String GetBackingFileName(Int64 size) {
		 if(OperatingSystemInfo.IsWindowsOS) {
		  try {
			 DriveInfo tempDrive = new DriveInfo(Path.GetPathRoot(Path.GetTempPath()));
		   if(tempDrive.AvailableFreeSpace > size) return Path.GetTempFileName();

		   Int64 largestFree = size;
		   String root = String.Empty;
		   foreach(DriveInfo drive in DriveInfo.GetDrives()) {
		    if(drive.IsReady && drive.DriveType == DriveType.Fixed) {
		     if(drive.AvailableFreeSpace > largestFree) {
		      largestFree = drive.AvailableFreeSpace;
		      root = drive.RootDirectory.FullName;
		     }
		    }
		   }
		   if(!String.IsNullOrEmpty(root)) {
			   String path;
		    do {
		     path = Path.Combine(root, String.Format(StringTable.Get(16042), new System.Random(Guid.NewGuid().GetHashCode()).Next(1024, Int32.MaxValue)));

		    } while(File.Exists(path));

		    return path;
		   }
		  } catch (Exception exception) { Tracer.TraceException(exception); }
		 }
		 return Path.GetTempFileName();
		}

		IntPtr CreateMapping(IntPtr file, Int64 size) {
		 IntPtr handle = InvalidHandleValue;
		 UInt64 available = MappedMemoryStream.I;

  if(OperatingSystemInfo.IsWindowsOS) {

		  if(file != InvalidHandleValue || (UInt64)size < available / 2) {
		   handle = MappedMemoryStream.I(file, attributes, (Int32)protection | (Int32)options, (UInt32)(size >> 32), (UInt32)(size & 0xFFFFFFFF), mapName);
		  }
		 } else {
		  MappedMemoryStream.MapProtection mapProtection = MappedMemoryStream.MapProtection.None;
		  if((access & SRK.AB) == SRK.AB) mapProtection |= MappedMemoryStream.MapProtection.Write;
		  if((access & SRK.Z) == SRK.Z) mapProtection |= MappedMemoryStream.MapProtection.Read;
		  Int32 descriptor;
		  MappedMemoryStream.MapFlags flags = MappedMemoryStream.MapFlags.Shared;
		  if(NAL.I(file, InvalidHandleValue)) {

		   if(size < 0x6400000 && (UInt64)size < available - 0x40000000) {
		    flags |= MappedMemoryStream.MapFlags.Anonymous;
		    descriptor = -1;
		   } else return handle;
		  } else descriptor = DGL.I(file);
		  this.viewOffset = 0;

		  this.viewAddress = MappedMemoryStream.I(IntPtr.Zero, EGL.I(size), mapProtection, flags, descriptor, this.viewOffset);

		  this.viewSize = size;
		  handle = IntPtr.Zero;
		 }

  return handle;
		}

		protected override void Dispose(Boolean disposing) {

  this.CloseMapping();

		 if(disposing) {
		  FileStream file = this.backingFile;
		  if(file != null) {

				String name = file.Name;
		   this.backingFile = TAL.I;

		   file.Dispose();

		   if(!OperatingSystemInfo.IsWindowsOS) FileSystemHelper.DeleteFile(name);
		  }
		 }


  base.Dispose(disposing);
		}

  void CloseMapping() {
   UnmapView();
		 if(mappingHandle != InvalidHandleValue && mappingHandle != IntPtr.Zero) {
		   CloseMappingHandle(mappingHandle);
		   mappingHandle = InvalidHandleValue;
		 }
		}

		internal void ThrowIfDisposed() { if(NAL.I(mappingHandle, InvalidHandleValue)) throw new ObjectDisposedException(null, StringTable.Get(16079)); }

		public override void Flush() { this.FlushView(); }

		public override Int64 Seek(Int64 offset, SeekOrigin origin) {
		 Int64 current = this.position;
		 Int64 target = current;

		 switch(origin) {
		  case SeekOrigin.Begin: target = offset; break;
		  case SeekOrigin.Current: target += offset; break;
		  case SeekOrigin.End: target = this.length + offset; break;
		 }

  if(target < 0) throw new IOException(StringTable.Get(16130));

  this.position = target;
  return target;
		}

		public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count) {

		 this.ThrowIfDisposed();

		 if(this.position < 0 || this.position > this.length) return -1;
		 if(this.position == this.length) return 0;

		 Int32 bytes = count;
		 if(this.position + bytes > this.length) bytes = (Int32)(this.length - this.position);

		 if(bytes > 0) {
		  if(NAL.I(this.viewAddress, IntPtr.Zero) || NAL.I(this.viewAddress, MapFailed) || this.viewOffset > this.position || this.viewOffset + this.viewSize < this.position + bytes) this.RemapView(this.position, Math.Max(bytes, viewUnit * 16));
		  if(NAL.I(this.viewAddress, IntPtr.Zero) || NAL.I(this.viewAddress, MapFailed)) return -1;

		  this.Advise(this.position, bytes, true);

		  if(offset >= 0) {
		   IntPtr source = new IntPtr(this.viewAddress.ToInt64() + (this.position - this.viewOffset));
		   Marshal.Copy(source, buffer, offset, bytes);

		  }

		  this.position += bytes;
		 }
		 return bytes;
		}

		public override void Write(Byte[] buffer, Int32 offset, Int32 count) {

		 this.ThrowIfDisposed();

		 if(this.position >= 0 && this.position + count > this.length) this.SetLength(this.position + count); // grow to hold the data

		 if(this.position < 0 || this.position >= this.length) return;

		 Int32 bytes = count;
		 if(this.position + bytes > this.length) bytes = (Int32)(this.length - this.position);

		 if(bytes > 0) {
		  // check if we have data within the current or the new view
		  if(NAL.I(this.viewAddress, IntPtr.Zero) || NAL.I(this.viewAddress, MapFailed) || this.viewOffset > this.position || this.viewOffset + this.viewSize < this.position + bytes) this.RemapView(this.position, Math.Max(bytes, viewUnit * 16));
		  if(NAL.I(this.viewAddress, IntPtr.Zero) || NAL.I(this.viewAddress, MapFailed)) throw new OutOfMemoryException();

		  this.Advise(this.position, bytes, false);


		  IntPtr target = new IntPtr(this.viewAddress.ToInt64() + (this.position - this.viewOffset));
		  Marshal.Copy(buffer, offset, target, bytes);

		  this.position += bytes;
		 }
		}

  public Int32 Read(IntPtr destination, Int32 count) {
   if(this.position < 0 || this.position > this.length) return -1;
   if(this.position == this.length) return 0;

   this.ThrowIfDisposed();

			Int32 bytes = count;
			if(this.position + bytes > this.length) bytes = (Int32)(this.length - this.position);

			if(bytes > 0) {
				// check if we have data within the current or the new view
    if(NAL.I(this.viewAddress, IntPtr.Zero) || NAL.I(this.viewAddress, MapFailed) || this.viewOffset > this.position || this.viewOffset + this.viewSize < this.position + bytes) this.RemapView(this.position, Math.Max(bytes, viewUnit * 16));
    if(NAL.I(this.viewAddress, IntPtr.Zero)) throw new OutOfMemoryException();

				this.Advise(this.position, bytes, true);

     IntPtr source = new IntPtr(this.viewAddress.ToInt64() + (this.position - this.viewOffset));
     KOK.AB(destination, source, bytes);

     this.position += bytes;
   }
   return bytes;
  }

  public Int32 Write(IntPtr source, Int32 count) {

   if(this.position >= 0 && this.position + count > this.length) this.SetLength(this.position + count); // grow to hold the data
   if(this.position < 0 || this.position > this.length) return -1;
   if(this.position == this.length) return 0;

   this.ThrowIfDisposed();

			Int32 bytes = count;
			if(this.position + count > this.length) bytes = (Int32)(this.length - this.position);



			if(bytes > 0) {

				// check if we have data within the current or the new view
    if(NAL.I(this.viewAddress, IntPtr.Zero) || NAL.I(this.viewAddress, MapFailed) || this.viewOffset > this.position || this.viewOffset + this.viewSize < this.position + bytes) this.RemapView(this.position, Math.Max(bytes, viewUnit * 16));
    if(NAL.I(this.viewAddress, IntPtr.Zero)) throw new OutOfMemoryException();

				this.Advise(this.position, bytes, false);

    IntPtr target = new IntPtr(this.viewAddress.ToInt64() + (this.position - this.viewOffset));
    KOK.AB(target, source, bytes);

    this.position += bytes;
   }
   return bytes;
  }

		 public static Int32 Granularity { get { return MappedMemoryStream.granularity; } }

  public static Int32 ViewUnit { get { return MappedMemoryStream.viewUnit; } }

  public override void SetLength(Int64 value) {
   this.ThrowIfDisposed();
   Byte[] kept = new Byte[Math.Min(this.length, value)]; // the contents that stay within the new length
   Int64 current = this.position;
   this.position = 0;
   if(kept.Length > 0) this.Read(kept, 0, kept.Length);
   this.position = current;
   this.length = value;
   if(this.position > this.length) this.position = this.length;
   this.CloseMapping();
   this.Create();
   current = this.position;
   this.position = 0;
   if(kept.Length > 0) this.Write(kept, 0, kept.Length);
   this.position = current;
  }

  public override Int64 Position {
   get { return this.position; }
   set { this.Seek(value, SeekOrigin.Begin); }
  }

		public override Int64 Length { get { return this.length; } }

 public override Boolean CanRead { get { return true; } }

		public override Boolean CanWrite { get { return true; } }

  public override Boolean CanSeek { get { return true; } }

  void RemapView(Int64 offset, Int32 count) {
   UnmapView();

			Int64 end = offset + count;
			if(end > this.length) end = this.length;
			this.viewOffset = offset / MappedMemoryStream.granularity * MappedMemoryStream.granularity;
			this.viewSize = (end - this.viewOffset + MappedMemoryStream.granularity - 1) / MappedMemoryStream.granularity * MappedMemoryStream.granularity;
			if(this.viewOffset + this.viewSize > this.length) this.viewSize = (UInt32)(this.length - this.viewOffset);

			this.viewAddress = MappedMemoryStream.MapView(this.mappingHandle, access, this.viewOffset, this.viewSize);
			if(NAL.I(this.viewAddress, IntPtr.Zero) || NAL.I(this.viewAddress, MapFailed)) throw new Win32Exception();
		}

  void Advise(Int64 offset, Int32 count, Boolean read) {
   if(!OperatingSystemInfo.IsWindowsOS) {
    Int64 end = offset + count;
    if(end > this.length) end = this.length;
    Int64 start = (offset - this.viewOffset) / MappedMemoryStream.granularity * MappedMemoryStream.granularity;
    Int64 size = (UInt32)((end - this.viewOffset - start + MappedMemoryStream.granularity - 1) / MappedMemoryStream.granularity * MappedMemoryStream.granularity);
    if(start + size > this.viewSize) size = (UInt32)(this.viewSize - start);
    MappedMemoryStream.Advice advice = read ? MappedMemoryStream.Advice.WillNeed : MappedMemoryStream.Advice.DontNeed;
    MappedMemoryStream.I(EGL.I(this.viewAddress.ToInt64() + start), EGL.I(size), advice);
   }
  }

		void UnmapView() {
		 if(this.viewAddress != IntPtr.Zero) {
		  Unmap(this.viewAddress, this.viewSize);
		   this.viewAddress = IntPtr.Zero;

		  this.viewOffset = 0;
		  this.viewSize = 0;
		 }
		}

		void FlushView() {
		  if(this.viewAddress != IntPtr.Zero) FlushRange(this.viewAddress, this.viewSize);
		}

		static IntPtr MapView(IntPtr handle, SRK access, Int64 offset, Int64 size) {
		 IntPtr address;

		 if(OperatingSystemInfo.IsWindowsOS) {
		  address = MappedMemoryStream.I(handle, access, (UInt32)(offset >> 32), (UInt32)offset, (UInt32)size);
		 } else {
		  MappedMemoryStream.MapProtection mapProtection = MappedMemoryStream.MapProtection.None;
		  if((access & SRK.AB) == SRK.AB) mapProtection |= MappedMemoryStream.MapProtection.Write;
		  if((access & SRK.Z) == SRK.Z) mapProtection |= MappedMemoryStream.MapProtection.Read;
		  MappedMemoryStream.MapFlags flags = MappedMemoryStream.MapFlags.Shared;
		  address = MappedMemoryStream.I(IntPtr.Zero, EGL.I(size), mapProtection, flags, DGL.I(handle), offset);
		 }
		 return address;
		}

		static bool Unmap(IntPtr address, Int64 size) { return OperatingSystemInfo.IsWindowsOS ? UnmapViewOfFile(address) : munmap(address, EGL.I(size)) == 0; }
		static bool FlushRange(IntPtr address, Int64 size) { return OperatingSystemInfo.IsWindowsOS ? MappedMemoryStream.I(address, (UInt32)size) : MappedMemoryStream.I(address, EGL.I(size), MappedMemoryStream.SyncFlags.Sync) == 0; }
		static void CloseMappingHandle(IntPtr handle) { if(OperatingSystemInfo.IsWindowsOS) MappedMemoryStream.Z(handle); else { MappedMemoryStream.Z(DGL.I(handle)); } }

		#region Native types

		enum Usage : Int32 { Normal, Random, Sequential, WillNeed, DontNeed, Free, ZeroWired, FreeReusable, FreeReuse, CanReuse }

		[Flags]
		enum MapProtection : Int32 { None, Read, Write, ReadWrite, Execute }

		[Flags]
		enum MapFlags : Int32 { None, Shared, Private, [Obsolete] Copy = 2, Fixed = 0x10, Rename = 0x20, NoReserve = 0x40, Reserved = 0x80, NoExtend = 0x100, HasSemaphore = 0x200, NoCache = 0x400, Jit = 0x800, Anonymous = 0x1000 }

		enum SyncFlags : Int32 { Async = 0x0001, Invalidate = 0x0002, Sync = 0x0010 }

		enum OpenFlags : Int32 { ReadOnly, WriteOnly, ReadWrite, AccessMode, NonBlock, Append = 0x0008, SharedLock = 0x0010, ExclusiveLock = 0x0020, Async = 0x0040, FileSync = 0x0080, NoFollow = 0x0100, Create = 0x0200, Truncate = 0x0400, Exclusive = 0x0800 }

		enum ModeBits : UInt32 {
		 None,
		 TypeMask = 0x170000,
		 Socket = 0x140000,
		 Link = 0x120000,
		 Regular = 0x100000,
		 Block = 0x60000,
		 Directory = 0x40000,
		 Character = 0x20000,
		 Fifo = 0x10000,
		 SetUserId = 0x4000,
		 SetGroupId = 0x2000,
		 Sticky = 0x1000,
		 UserAll = 0x700,
		 UserRead = 0x400,
		 UserWrite = 0x200,
		 UserExecute = 0x100,
		 GroupAll = 0x70,
		 GroupRead = 0x40,
		 GroupWrite = 0x20,
		 GroupExecute = 0x10,
		 OtherAll = 0x07,
		 OtherRead = 0x04,
		 OtherWrite = 0x02,
		 OtherExecute = 0x01
		}

		public enum Advice : Int32 {
		 Normal,
		 Random,
		 Sequential,
		 WillNeed,
		 DontNeed,
		 Free,
		 ZeroWired,
		 FreeReusable,
		 FreeReuse,
		 CanReuse
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		class MemoryStatus {
		 internal UInt32 length;
		 internal UInt32 memoryLoad;
		 internal UInt64 totalPhysical;
		 internal UInt64 availablePhysical;
		 internal UInt64 totalPageFile;
		 internal UInt64 availablePageFile;
		 internal UInt64 totalVirtual;
		 internal UInt64 availableVirtual;
		 internal UInt64 availableExtendedVirtual;

		 public MemoryStatus() { length = (UInt32)Marshal.SizeOf(typeof(MemoryStatus)); }
		}

		#endregion
	}
}
