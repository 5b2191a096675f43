using System;
using System.IO;
#pragma warning disable 1591

namespace Syromex.Library {
	/// <summary>
	/// 實現
	/// DocKit.IFolder
	/// </summary>
	public class ALK : DLK, XIL {
		/// <summary>
		/// IFolder 物件
		/// </summary>
		/// <param name="path"></param>
		public ALK(string path) : base( new DirectoryInfo( path ) ) { }

		/// <summary>
		/// IFolder 物件
		/// </summary>
		/// <param name="folderInfo"></param>
		public ALK(DirectoryInfo folderInfo) : base( folderInfo ) { }

		/// <summary>
		/// 透過檔名 取回 DSFileStream 資料流
		/// </summary>
		/// <param name="fileName">檔名</param>
		/// <returns>DSFileStream</returns>
		public WIL UGB(string fileName) {
			return new CLK( Path.Combine( _Info.FullName, fileName ) );
		}
	}
	/// <summary>
	/// 實現
	/// DocKit.IFile
	/// </summary>
	public class BLK : DLK, VIL {
		/// <summary>
		/// 透過檔案路徑 建構
		/// </summary>
		/// <param name="path">檔案路徑</param>
		public BLK(string path) : base( new DirectoryInfo( path ) ) { }

		/// <summary>
		/// 透過DirectoryInfo 建構
		/// </summary>
		/// <param name="folderInfo"></param>
		public BLK(DirectoryInfo folderInfo) : base( folderInfo ) { }

		#region IDSFolder Members


		/// <summary>
		/// 透過檔名 取回 DSFileStream 資料流
		/// </summary>
		/// <param name="fileName">檔名</param>
		/// <returns>DSFileStream</returns>
		public UIL VGB(string fileName) {
			return new ELK( Path.Combine( _Info.FullName, fileName ) );
		}

		#endregion
	}
	/// <summary>
	/// 取得檔案之 DSFileStream
	/// </summary>
	public class CLK : DLK, TIL, WIL {
		/// <summary>
		/// 取得檔案之 DSFileStream
		/// </summary>
		/// <param name="sPath">檔名</param>
		public CLK(string sPath) : base( sPath ) { }

		/// <summary>
		/// 取得檔案之 DSFileStream
		/// </summary>
		/// <param name="fileInfo">DSFileInfo</param>
		public CLK(FileInfo fileInfo) : base( fileInfo ) { }

		#region DSFileStream Members


		/// <summary>
		/// 建立此檔並取得其 Stream
		/// </summary>
		/// <param name="streamType">串流檔的型態</param>
		/// <returns></returns>
		public System.Runtime.InteropServices.ComTypes.IStream FF(int streamType)
		{
			return new JLK(ZXK.I(_Info).Create(), true);
		}

		#endregion
	}

	/// <summary>
	/// Info (DSInfo) for file and folder.
	/// </summary>
	public class DLK : MarshalClass, TIL {
		/// <summary>
		/// File or Folder 的實際路徑
		/// </summary>
		protected System.IO.FileSystemInfo _Info;
		/// <summary>
		/// Recrod _FullName
		/// </summary>
		private string _FullName;
        #region Constructors

		/// <summary>
		/// Construct FileBase object with path of a existing file.
		/// </summary>
		/// <param name="sPath">The path of existing file.</param>
		public DLK(string sPath) {
			_FullName = sPath;
			_Info = new FileInfo( sPath ?? "" );
		}
		/// <summary>
		/// Construct FileBase object with FileSystemInfo object of existing file or folder.
		/// </summary>
		/// <param name="fileSystemInfo">DirectoryInfo or FileInfo.</param>
		public DLK(System.IO.FileSystemInfo fileSystemInfo) {
			if ( fileSystemInfo != null ) {
				_FullName = fileSystemInfo.FullName;
			}
			_Info = fileSystemInfo;
		}
		#endregion // End Constructors


		#region Properties

		/// <summary>
		/// Get the name of this file / folder
		/// </summary>
		public virtual string BE {
			get {
				return _Info.Name;
			}
		} // Name of this file

		/// <summary>
		/// Get the path of this file / folder
		/// </summary>
		public virtual string SG {
			get {
				return _FullName;
			}
		} // PathName for this file
		/// <summary>
		/// Get extension of this file. Set to empty string if no extension.
		/// </summary>
		public virtual string MB {
			get {
				return _Info.Extension;
			}
		} // Extension of this file (empty string if no extension)

		/// <summary>Get the file size</summary>
		public virtual long GAB {
			get {
				var fileInfo = _Info as FileInfo;
				if ( fileInfo != null ) {
					return fileInfo.Length;
				}

				return -1;
			}
		} // Is file size

		/// <summary>Condition of exists</summary>
		public virtual bool FJ {
			get {
				return _Info.Exists;
			}
		} // Is existing

		/// <summary>Get creation time value</summary>
		public virtual DateTime HZ {
			get {
				return _Info.CreationTime;
			}
		} // Created Date

		/// <summary>Get last write time value</summary>
		public virtual DateTime IZ {
			get {
				return _Info.LastWriteTime;
			}
		} // Last Updated Date

		/// <summary>IsLocking?</summary>
		public virtual bool LZ {
			get {
				return false;
			}
		}
		#endregion
	}

	/// <summary>
	/// 取得 File / Folder Info
	/// </summary>
	public class ELK : DLK, TIL, UIL {

		/// <summary>
		/// 取得 File / Folder Info
		/// </summary>
		/// <param name="pathName"></param>
		public ELK(string pathName) : base( pathName ) { }

		/// <summary>
		/// 取得 File / Folder Info
		/// </summary>
		/// <param name="file"></param>
		public ELK(FileInfo file) : base( file ) { }

		#region IFile Members


		/// <summary>
		/// 取得此檔的Stream
		/// </summary>
		/// <param name="streamType"></param>
		/// <returns></returns>
		public System.Runtime.InteropServices.ComTypes.IStream QF(int streamType) {
			return new JLK( ZXK.I(_Info).OpenRead(), true );
		}

		#endregion
	}

	/// <summary>
	/// 寫入鎖定功能的檔案 Stream
	/// </summary>
	public class FLK : DLK, TIL, UIL {
		private UIL _FileDsImpl;
		private readonly object _Lock = new object();

		/// <summary>
		/// 在指定的 DSIFile 增加Lock 機制
		/// </summary>
		/// <param name="file"></param>
		public FLK(UIL file) : base( NLK.I(file) ) { _FileDsImpl = file; }

		/// <summary>
		/// 當Dispose()時會自動作用
		/// </summary>
		/// <param name="disposing">是否要動用到其他物件</param>
		protected override void Dispose(bool disposing)
		{
			BKK.I( _FileDsImpl );
			base.Dispose( disposing );
		}

		#region IDSFile Members


		/// <summary>
		/// 此檔案的Stream
		/// </summary>
		/// <param name="streamType">串流類型</param>
		/// <returns></returns>
		public System.Runtime.InteropServices.ComTypes.IStream QF(int streamType) {
			return new ULK( _FileDsImpl.QF( streamType ), _Lock, true );
		}

		#endregion
	}

	/// <summary>
	/// 讀取 STGM_READWRITE | STGM_SHARE_DENY_NONE IStream
	/// </summary>
	public class GLK : DLK, WIL {
		private System.Runtime.InteropServices.ComTypes.IStream _Stream;
		private bool _NeedRelease;
		private readonly object _Lock = new object();

		/// <summary>
		/// 讀取 STGM_READWRITE | STGM_SHARE_DENY_NONE IStream
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="fesourceName"></param>
		/// <param name="needRelease"></param>
		public GLK(System.Runtime.InteropServices.ComTypes.IStream stream, string fesourceName, bool needRelease)
			: base(PathUtils.CorrectName(fesourceName, ' ')) {
			_Stream = stream;
			_NeedRelease = needRelease;
		}

		/// <summary>
		/// 當Dispose()時會自動作用
		/// </summary>
		/// <param name="disposing">是否要動用到其他物件</param>
		protected override void Dispose(bool disposing)
		{
			System.Runtime.InteropServices.ComTypes.IStream stream = _Stream;
			if ( stream != null ) {
				_Stream = null;
				if ( _NeedRelease ) {
					BKK.I( stream );
				}
			}
		}

		#region DSStream Members


		/// <summary>
		/// 取得此檔的Stream，不同做 Lock 的動作 (使用principle為你有拿到就可寫)
		/// </summary>
		/// <param name="streamType">串流檔的型態</param>
		/// <returns></returns>
		public System.Runtime.InteropServices.ComTypes.IStream FF(int streamType) {
			return new ULK( _Stream, _Lock, false );
		}

		/// <summary>As above but always returns size of the stream.  See the overview for an example of use.</summary>
		public override long GAB {
			get {
				System.Runtime.InteropServices.ComTypes.STATSTG stream_stats;
				_Stream.Stat( out stream_stats, (int)System.Runtime.InteropServices.ComTypes.STATFLAG.STATFLAG_NONAME );
				return stream_stats.cbSize;
			}
		}
		/// <summary>As above but always returns whether the stream is valid.  See the overview for an example of use.</summary>
		public override bool FJ {
			get {
				return _Stream != null;
			}
		}
		/// <summary>Condition of the stream for locking or not.  See the overview for an example of use.</summary>
		public override bool LZ {
			get {
				return true;
			}
		}

		#endregion
	}

	/// <summary>
	/// 讀取 STGM_READWRITE | STGM_SHARE_DENY_NONE IStream
	/// </summary>
	public class HLK : DLK, XIL {
		private System.Runtime.InteropServices.ComTypes.IStream _Stream;
		private bool _NeedRelease;
		private readonly object _Lock = new object();

		/// <summary>
		/// 讀取 STGM_READWRITE | STGM_SHARE_DENY_NONE IStream (使用 if 使用已 Lock 過的IStream)
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="path"></param>
		/// <param name="needRelease"></param>
		public HLK(System.Runtime.InteropServices.ComTypes.IStream stream, string path, bool needRelease)
			: base(PathUtils.CorrectName(path, ' ')) {
			_Stream = stream;
			_NeedRelease = needRelease;
		}

		/// <summary>
		/// 當Dispose()時會自動作用
		/// </summary>
		/// <param name="disposing">是否要動用到其他物件</param>
		protected override void Dispose(bool disposing)
		{
			System.Runtime.InteropServices.ComTypes.IStream stream = _Stream;
			if ( stream != null ) {
				_Stream = null;
				if ( _NeedRelease ) {
					BKK.I( stream );
				}
			}
		}

		#region DSStream Members

		/// <summary>
		/// 透過檔名 取回 DSFileStream 資料流
		/// </summary>
		/// <param name="fileName">檔名</param>
		/// <returns>DSFileStream</returns>
		public WIL UGB(string fileName) {
			return new GLK( _Stream, Path.Combine( _Info.FullName, fileName ), false );
		}
		/// <summary>Condition of the stream for locking or not.  See the overview for an example of use.</summary>
		public override bool LZ {
			get {
				return true;
			}
		}
		#endregion
	}

	/// <summary>
	/// 實現 IFile (DocKit)
	/// </summary>
	public class ILK : DLK, UIL {
		private System.Runtime.InteropServices.ComTypes.IStream _Stream;
		private bool _NeedRelease;
		private readonly object _Lock = new object();

		/// <summary>
		/// 實現 IFile (DocKit)
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="path"></param>
		/// <param name="needRelease"></param>
		public ILK(System.Runtime.InteropServices.ComTypes.IStream stream, string path, bool needRelease)
			: base(PathUtils.CorrectName(path, ' ')) {
			_Stream = stream;
			_NeedRelease = needRelease;
		}

		/// <summary>
		/// 當Dispose()時會自動作用
		/// </summary>
		/// <param name="disposing">是否要動用到其他物件</param>
		protected override void Dispose(bool disposing)
		{
			System.Runtime.InteropServices.ComTypes.IStream stream = _Stream;
			if ( stream != null ) {
				_Stream = null;
				if ( _NeedRelease ) {
					BKK.I( stream );
				}
			}
		}

		#region IDSFile Members


		/// <summary>
		/// 此檔案的Stream
		/// </summary>
		/// <param name="streamType">串流類型</param>
		/// <returns></returns>
		public System.Runtime.InteropServices.ComTypes.IStream QF(int streamType) {
			return new ULK( _Stream, _Lock, false );
		}

		/// <summary>As above but always returns size of the stream.  See the overview for an example of use.</summary>
		public override long GAB {
			get {
				System.Runtime.InteropServices.ComTypes.STATSTG stream_stats;
				_Stream.Stat( out stream_stats, (int)System.Runtime.InteropServices.ComTypes.STATFLAG.STATFLAG_NONAME );
				return stream_stats.cbSize;
			}
		}
		/// <summary>As above but always returns whether the stream is valid.  See the overview for an example of use.</summary>
		public override bool FJ {
			get {
				return _Stream != null;
			}
		}
		/// <summary>Condition of the stream for locking or not.  See the overview for an example of use.</summary>
		public override bool LZ {
			get {
				return true;
			}
		}
		#endregion
	}
}
