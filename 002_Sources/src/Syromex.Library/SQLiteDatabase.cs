using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading;
using ZALRELIN.Common;
#pragma warning disable 1591

namespace Syromex.Library {
	/// <summary>
	///  封裝 SQLite Connection 
	/// </summary>
	public sealed class SQLiteDatabase : IDisposable {

		#region 資料庫開啟與關閉

		#region 建構子 + 解構子(Finalize) + Dispose()方法

		/// <summary>
		/// 資料庫連線
		/// </summary>
		private SQLiteConnection _Connection;
		/// <summary>
		/// 開啟資料庫時的狀態
		/// </summary>
		private bool _DbState;
		/// <summary>
		/// 依 SQL 指令暫存的 Adapter 與 DataTable
		/// </summary>
		private Dictionary<string, AdapterCache> _AdapterCaches = new Dictionary<string, AdapterCache>();
		/// <summary>
		/// 依 SQL 指令暫存的 SQLiteCommand
		/// </summary>
		private Dictionary<string, QueryDataSet> _DataSets = new Dictionary<string, QueryDataSet>();
		/// <summary>
		/// 使用指定的資料庫連線與密碼，開啟 SQLite 資料庫。
		/// </summary>
		/// <param name="dbPath">SQLiteConnection</param>
		/// <param name="password">SQLiteConnection 的密碼</param>
		/// <param name="pooling">Specify <i>true</i> to use connection pooling or <i>false</i> otherwise,
		/// if 'Pooling' is not specified, by default this is <b>true</b></param>
		/// <param name="flags"></param>
		public SQLiteDatabase(
			string dbPath,
			string password,
			bool pooling,
			SQLiteConnectionFlags flags = SQLiteConnectionFlags.Default) {
			_AdapterCaches = new Dictionary<string, AdapterCache>();
			_DataSets = new Dictionary<string, QueryDataSet>();

			for ( int _attempts = 2, _attempt = 0; _attempt < _attempts; _attempt ++ ) {
				try {
					bool _isCrypted = CheckIsCrypted( dbPath, out _DbState );
					if ( _isCrypted && _DbState ) {
					} else {
						password = string.Empty;
					}

					SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
					builder.Flags = flags;
					builder.DataSource = dbPath;
					if ( !string.IsNullOrEmpty( password ) ) {
						builder.Password = password;
					}
					builder.Pooling = pooling;
					_Connection = new SQLiteConnection( builder.ToString() );
					if ( _DbState && !_isCrypted && !string.IsNullOrEmpty( password ) ) {
						_Connection.Close();
						_Connection = Db_GetCryptedConn( dbPath, password, pooling, flags );
						break;
					}

					break;
				} catch ( SQLiteException ex ) {
					if ( ex.ResultCode == SQLiteErrorCode.NotADb ) {
						if ( !string.IsNullOrEmpty( password ) ) {
							_Connection = Db_GetCryptedConn( dbPath, password, pooling, flags );
						} else {
							throw;
						}
					} else {
						throw;
					}
				} catch ( Exception ) {
					if ( _attempt >= _attempts - 1 ) {
						throw;
					}

					// wait for 200 msec
					Thread.Sleep( 200 );
				}
			}
		}

		/// <summary>
		/// 使用指定的資料庫連線，開啟 SQLite 資料庫。
		/// </summary>
		/// <param name="dbPath">SQLiteConnection</param>
		public SQLiteDatabase( string dbPath ) : this( dbPath, string.Empty, false ) {
		}

		/// <summary>
		/// 使用指定的資料庫連線開啟和密碼資料庫。
		/// </summary>
		/// <param name="dbPath">SQLiteConnection</param>
		/// <param name="flags"></param>
		public SQLiteDatabase( string dbPath,
			SQLiteConnectionFlags flags ) : this( dbPath, string.Empty, false, flags ) {
		}

		/// <summary>
		/// 使用指定的資料庫連線、日期格式、DateTimeKind
		/// 開啟 SQLite 資料庫。
		/// </summary>
		/// <param name="dbPath">SQLiteConnection</param>
		/// <param name="dateTimeFormat">使用哪一種時間格式</param>
		/// <param name="dateTimeKind">使用哪一種時區</param>
		public SQLiteDatabase( string dbPath, SQLiteDateFormats dateTimeFormat, DateTimeKind dateTimeKind )
			: this( dbPath, dateTimeFormat, dateTimeKind,
				SQLiteJournalModeEnum.Default ) {
		}

		/// <summary>
		/// 使用指定的資料庫連線與日誌模式，開啟 SQLite 資料庫。 在啟動時不要使用連接池，
		/// 資料庫若不存在， 則停止建立。
		/// </summary>
		/// <param name="dbPath">SQLiteConnection</param>
		/// <param name="dateTimeFormat">使用哪一種時間格式</param>
		/// <param name="dateTimeKind">使用哪一種時區</param>
		/// <param name="journalModeEnum">日誌模式</param>
		/// <param name="flags"></param>
		public SQLiteDatabase(
			string dbPath,
			SQLiteDateFormats dateTimeFormat,
			DateTimeKind dateTimeKind,
			SQLiteJournalModeEnum journalModeEnum,
			SQLiteConnectionFlags flags = SQLiteConnectionFlags.Default) {
			_DbState = true;

			SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
			builder.DataSource = dbPath;
			builder.Pooling = false;
			builder.FailIfMissing = true;
			builder.DateTimeFormat = dateTimeFormat;
			builder.DateTimeKind = dateTimeKind;
			builder.JournalMode = journalModeEnum;
			builder.Flags = flags;
			_Connection = new SQLiteConnection( builder.ToString() );
		}

		/// <summary>
		/// 使用既有的 SQLiteConnection。
		/// </summary>
		/// <param name="connection">SQLiteConnection</param>
		public SQLiteDatabase( SQLiteConnection connection ) {
			_Connection = connection;
		}

		/// <summary>
		/// 虚擬機由收回資源所用之。這虛擬要對於應用程序中的公共語言執行時間
		/// 是保證至少一次的析構被喚起(除非{SUPPRESS__})
		/// </summary>
		~SQLiteDatabase() {
			//必須為false
			Dispose( false );
		}

		/// <summary>
		/// 釋放目前ZKK相關的資源。
		/// 函式實作IDisposable.Dispose 實作，以產生有效率的清理動作
		/// </summary>
		public void Dispose() {
			//傳true值，是由於Close後不須在觸發GC
			Dispose( true );
			GC.SuppressFinalize( this );
		}
		/// <summary>
		///  外部用來關閉連線
		/// </summary>
		public void Close() {
			Dispose();
		}

		/// <summary>
		/// 釋放目前ZKK相關的資源
		/// </summary>
		/// <param name="disposing">true 並且呼叫由使用者之 Dispose函式時所呼叫本函式，</param>
		/// 反之為false時，表示由虛擬機呼叫，則不用動用到影響到其他物件
		private void Dispose( bool disposing ) {
			if ( disposing ) {
				Dictionary<string, AdapterCache> _adapterCaches = _AdapterCaches;
				if ( _adapterCaches != null ) {
					foreach ( KeyValuePair<string, AdapterCache> _pair in _adapterCaches ) {
						_pair.Value.Dispose();
					}
					_AdapterCaches = null;
				}

				Dictionary<string, QueryDataSet> _dataSets = _DataSets;
				if ( _dataSets != null ) {
					_DataSets = null;
					foreach ( KeyValuePair<string, QueryDataSet> _pair in _dataSets ) {
						_pair.Value.Dispose();
					}
				}

				if ( _Connection != null) {
					try {
						if ( _Connection.State == ConnectionState.Open ) {
							_Connection.Close();
						}
					} catch ( Exception ex ) {
						Tracer.TraceException( ex );
					}
					_Connection.Dispose();
					_Connection = null;
				}
			}
		}

		#endregion

		#region 一般方法

		/// <summary>
		/// 鎖定            
		/// </summary>
		public static readonly object LockObject = new object();
		#endregion

		#region 靜態方法


		/// <summary>
		/// 建立資料庫檔案(.sdb)
		/// 建立時須安裝最新版的 SQLite Tools for Windows
		/// </summary>
		/// <param name="path">資料庫檔名含完整路徑</param>
		/// <returns>執行是否成功</returns>
		public static bool CreateDB( string path ) {
			bool blResult = true;

			try {
				SQLiteConnection.CreateFile( path );
			} catch ( Exception ex ) {
				blResult = false;
				Tracer.TraceMessage(
					"CreateDB(\"{0}\") Failed. " + ex,
					LogLevel.Error );
			}

			return blResult;
		}

		/// <summary>
		/// 檢查檔案是否為加密檔案
		/// </summary>
		/// <param name="fileName">檔案名</param>
		/// <param name="isExists">檔案是否存在</param>
		/// <returns>是否已加密</returns>
		public static bool CheckIsCrypted( string fileName, out bool isExists ) {
			isExists = File.Exists( fileName );
			if ( isExists ) {
                try {
					using (FileStream _fileStream = File.Open(fileName, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
						if (_fileStream.Length > "SQLite format 3".Length) {
                            BinaryReader _binaryReader = new BinaryReader(_fileStream, Encoding.ASCII);
							char[] _charArray = _binaryReader.ReadChars("SQLite format 3".Length);
							string _value = new string(_charArray);
							return !string.Equals(_value, "SQLite format 3");
						}
					}
				} catch (Exception) {

				}
			}

			return false;
		}

		/// <summary>
		/// 加密一個訪文 SQLite 資料庫
		/// </summary>
		/// <param name="dbPath"></param>
		/// <param name="password"></param>
		/// <param name="pooling"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
		private static SQLiteConnection Db_GetCryptedConn(string dbPath, 
			string password,
			bool pooling,
			SQLiteConnectionFlags flags = SQLiteConnectionFlags.Default)
		{
			SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
			builder.DataSource = dbPath;
			if ( !string.IsNullOrEmpty( password ) ) {
				builder.Password = password;
			}
			builder.Pooling = pooling;
			builder.Flags = flags;

			SQLiteConnection _sqlcon = new SQLiteConnection( builder.ToString() );
			Open( _sqlcon );
			_sqlcon.ChangePassword( password );

			return _sqlcon;
		}

		/// <summary>
		/// 開啟資料庫前檢查
		/// 開啟資料庫
		/// </summary>
		/// <exception cref="SQLiteException"></exception>
		private static void Open( SQLiteConnection dataBase ) {
			lock (LockObject) {
                if (dataBase.State != ConnectionState.Open) {
					dataBase.Open();
				}
			}
		}

		#endregion

		/// <summary>
		/// 若目前連線尚未開啟，則開啟連線。
		/// </summary>
		public void Open() {
			lock ( LockObject ) {
				if ( _Connection.State != System.Data.ConnectionState.Open ) {
					_Connection.Open();
				}
			}
		}

		#endregion

		#region 資料庫語言 Method (簡單的版本)

		#region 語言執行函式 - private

		/// <summary>
		/// 依指令產生 SQLiteCommand
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns></returns>
		private QueryDataSet GetDataSet(string cmd, params SQLiteParameter[] parameters) {
			Open();
			QueryDataSet _dataSet;
			if ( _DataSets.TryGetValue( cmd, out _dataSet ) ) {
				_dataSet.AddParams( parameters );
			} else {
				_dataSet = new QueryDataSet( _Connection, cmd, parameters );
				_DataSets.Add( cmd, _dataSet );
			}
			return _dataSet;
		}


		private SQLiteDataAdapter Datasets(string cmd, params SQLiteParameter[] parameters) {
			Open();
			QueryDataSet _dataSet;
			if ( _DataSets.TryGetValue( cmd, out _dataSet ) ) {
				_dataSet.AddParams( parameters );
			} else {
				_dataSet = new QueryDataSet( _Connection, cmd, parameters );
				_DataSets.Add( cmd, _dataSet );
			}
			return _dataSet.Adapter;
		}

		private SQLiteCommand Commands(string cmd, params SQLiteParameter[] parameters) {
			Open();
			QueryDataSet _dataSet;
			if ( _DataSets.TryGetValue( cmd, out _dataSet ) ) {
				_dataSet.AddParams( parameters );
			} else {
				_dataSet = new QueryDataSet( _Connection, cmd, parameters );
				_DataSets.Add( cmd, _dataSet );
			}
			return _dataSet.Command;
		}

		#endregion

		#region 基本語言函式

		/// <summary>
		/// 對連接執行 SQL 語言進行資料庫查詢，並傳回 DataTable。
		/// <para> (若要執行的指令沒有傳回值，但有作 INSERT 或 UPDATE 的動作則會直接更新資料庫)</para>
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns>傳回查詢結果的 DataTable 物件。</returns>
		public DataTable ReadTable( string cmd, params SQLiteParameter[] parameters ) {
			lock ( this ) {
				QueryDataSet _dataSet = GetDataSet( cmd, parameters );
				return _dataSet.GetTable();
			}
		}

		public DataTable Table( string cmd ) {
			return ReadTable( cmd, null );
		}

		public List<T> ReadList<T>( string cmd, params SQLiteParameter[] parameters ) {
			using ( DataTable _dataTable = ReadTable( cmd, parameters ) ) {
				if (_dataTable != null) {
					TableMapper _caster = new TableMapper(typeof(T), _dataTable);
					return _caster.ToList<T>();
				}
				return null;
			}
		}

		/// <summary>
		/// 執行一個 SQL 指令，直行後會回傳一組 List
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns>傳回 1st Field 的資料</returns>
		public List<T> Values<T>( string cmd, params SQLiteParameter[] parameters ) {
			List<T> _retList = new List<T>();
			using ( DataTable _dataTable = ReadTable( cmd, parameters ) ) {
				if (_dataTable != null) {
					foreach (DataRow _row in _dataTable.Rows) {
						_retList.Add((T)Convert.ChangeType(_row[0], typeof(T)));
					}
				}
			}
			return _retList;
		}

		/// <summary>
		/// 執行一個 SQL 指令，直行後會回傳一組 List
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns>傳回 1st Field 的資料</returns>
		public List<object> ValuesObject( string cmd, params SQLiteParameter[] parameters ) {
			List<object> _retList = new List<object>();
			using ( var _dataReader = ExecReader( cmd, parameters ) ) {
				while ( _dataReader.Read() ) {
					object _obj = null;
					if ( !_dataReader.IsDBNull( 0 ) ) {
						_obj = _dataReader.GetValue( 0 );
					}
					_retList.Add( _obj );
				}
			}
			return _retList;
		}
		/// <summary>
		/// 執行一個 SQL 指令，直行後會回傳一組 List
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns>傳回 1st Field 的資料</returns>
		public List<string> ValuesString( string cmd, params SQLiteParameter[] parameters ) {
			List<string> _retList = new List<string>();
			using ( var _dataReader = ExecReader( cmd, parameters ) ) {
				while ( _dataReader.Read() ) {
					string _ret = null;
					if ( !_dataReader.IsDBNull( 0 ) ) {
						_ret = Convert.ToString( _dataReader.GetValue( 0 ) );
					}
					_retList.Add( _ret );
				}
			}
			return _retList;
		}
		/// <summary>
		/// 執行一個 SQL 指令，直行後會回傳一組 List
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns>傳回 1st Field 的資料</returns>
		public List<int> ValuesInt( string cmd, params SQLiteParameter[] parameters ) {
			List<int> _retList = new List<int>();
			using ( var _dataReader = ExecReader( cmd, parameters ) ) {
				while ( _dataReader.Read() ) {
					int _ret = 0;
					if ( !_dataReader.IsDBNull( 0 ) ) {
						_ret = Convert.ToInt32( _dataReader.GetValue( 0 ) );
					}
					_retList.Add( _ret );
				}
			}
			return _retList;
		}

		/// <summary>
		/// 針對 Connection 執行 SQL 語言資料更新語法，更新的結果會反應到 Database。
		/// <para> 注意: 資料更新語法需事先設定 UpdateCommand，可考慮改用 Tables 物件達成更新。</para>
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <returns></returns>
		private SQLiteDataAdapter Datasets( string cmd ) {
			string cmdstr = cmd;
			if ( cmdstr.StartsWith( "SELECT", StringComparison.OrdinalIgnoreCase ) == false ) {
				cmdstr = string.Format( "SELECT {0} ", cmd ); // = SELECT {cmd} 
			}
			SQLiteCommand sqlCommand = new SQLiteCommand( cmdstr, _Connection );

			SQLiteDataAdapter sqlDataAdapter = new SQLiteDataAdapter( sqlCommand );
			SQLiteCommandBuilder _cb = new SQLiteCommandBuilder( sqlDataAdapter );
			_cb.ConflictOption = ConflictOption.OverwriteChanges;
			_cb.SetAllValues = false;

			// 加入自動分析更新指令的方法
			sqlDataAdapter.InsertCommand = _cb.GetInsertCommand( true );
			try {
				// 對於純數值表, 無法 modify 回寫
				sqlDataAdapter.DeleteCommand = _cb.GetDeleteCommand( true );
				sqlDataAdapter.UpdateCommand = _cb.GetUpdateCommand( true );
			} catch ( Exception _e ) {
				Tracer.TraceException( "DataAdapter 25059", _e );
			}
			return sqlDataAdapter;
		}

		/// <summary>
		/// 以 SQL 指令建立 Adapter
		/// </summary>
		/// <param name="sql">SQL 語言</param>
		/// <param name="type">代表這個 Database 與那個 Class 的型別的 Mapping</param>
		/// <returns></returns>
		private SQLiteDataAdapter Datasets(string sql, Type type) {
			AdapterCache _cache = GetAdapterCache(sql, type);
			return _cache._Adapter;
		}

		internal AdapterCache GetAdapterCache(string sql, Type type) {
			AdapterCache _cache;
			if ( _AdapterCaches.TryGetValue( sql, out _cache ) ) {
				_cache._DataTable.Clear();
			} else {
				_cache = new AdapterCache();
				_cache._Adapter = Datasets( sql );
				_cache._DataTable = new DataTable();
				_cache._Adapter.Fill( _cache._DataTable );

				_AdapterCaches.Add( sql, _cache );
			}
			if ( type != null ) _cache._Caster = new TableMapper(type, _cache._DataTable);
			return _cache;
		}

		/// <summary>
		/// 使用 SQL 更新資料庫
		/// </summary>
		/// <param name="sql">SQL 語法</param>
		/// <param name="sourceDataTable">DataTable</param>
		/// <returns></returns>
		public int Update(string sql, DataTable sourceDataTable) {
			SQLiteDataAdapter adapter = Datasets( sql, (Type) null );
			Open();
			try {
				return adapter.Update( sourceDataTable );
			} catch ( Exception ex ) {
				Tracer.TraceError( "Update DB (DataTable) Failed. ", ex );
				return 0;
			}
		}

		/// <summary>
		/// 使用 SQL 更新資料庫
		/// </summary>
		/// <param name="sql">SQL 語法</param>
		/// <param name="rows">更新資料行</param>
		/// <returns></returns>
		public int Update(string sql, DataRow[] rows) {
			SQLiteDataAdapter adapter = Datasets( sql, (Type) null );
			Open();
			try {
				return adapter.Update( rows );
			} catch ( Exception ex ) {
				Tracer.TraceError( "Update DB (DataRows) Failed. ", ex );
				return 0;
			}
		}
		/// <summary>
		/// 使用 SQL 更新資料庫
		/// </summary>
		/// <param name="sql">SQL 語法</param>
		/// <param name="row">更新的資料</param>
		/// <returns></returns>
		public int Update(string sql, DataRow row) {
			return Update( sql, new[] { row } );
		}

		/// <summary>
		/// 把一整個 Table 透過 IColumn _Mapper 更新至資料庫
		/// </summary>
		/// <typeparam name="T">取用哪一個類別</typeparam>
		/// <param name="sql">更新語法</param>
		/// <param name="list">要加入的已將</param>
		/// <returns></returns>
		public int Update<T>(string sql, IList<T> list) {
			AdapterCache _cache = GetAdapterCache( sql, typeof( T ) );
			DataTable dataTable = _cache._Caster.ToDataTable<T>(list);
			try {
				return _cache._Adapter.Update( dataTable );
			} finally {
				dataTable?.Dispose();
			}
		}

		/// <summary>
		/// 對連接執行 SQL 語言進行執行指令，並傳回受影響的行數。
		/// <para> (若要執行的指令有作 INSERT 或 UPDATE 的動作則會直接更新資料庫)</para>
		/// </summary>
		/// <param name="cmd">SQL 指令字串</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns>等於0 | 執行失敗</returns>
		public int ExecNonQuery( string cmd, params SQLiteParameter[] parameters ) {
			lock ( this ) {
				SQLiteCommand sqlCommand = Commands( cmd, parameters );
				return sqlCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// 執行複數個 SQL 並等待執行完成
		/// </summary>
		/// <param name="sqlCmdArray">複數個 SQL 語言</param>
		/// <param name="parameters">共用的傳遞參數</param>
		/// <returns>成功 > 0 | 失敗 = -1</returns>
		public int Exec( string[] sqlCmdArray, params SQLiteParameter[] parameters ) {
			lock ( this ) {
				int dataSets = 0;
				Open();
				SQLiteTransaction _trans = _Connection.BeginTransaction();
				try {
					foreach (string cmd in sqlCmdArray) {
						var sqlCommand = Commands( cmd, parameters );
						sqlCommand.Transaction = _trans;
						dataSets += sqlCommand.ExecuteNonQuery();
						sqlCommand.Transaction = null;
					}
					_trans.Commit();
				} catch ( Exception _e ) {
					Tracer.TraceException( _e );
					_trans.Rollback();
					dataSets = -1;
				} finally {
					_trans.Dispose();
				}
				return dataSets;
			}
		}

		#endregion

		#region 補強的相關函式

		/// <summary>
		/// 取回資料表資料
		/// </summary>
		/// <param name="table"></param>
		/// <returns></returns>
		public DataTable GetTable(string table) {
			return ReadTable( table, null );
		}

		/// <summary>
		/// 取回最後一筆索引
		/// </summary>
		/// <returns>大於 0 | 取回值錯誤</returns>
		public long GetLastRowId() {
			return ExecScalarInt64( "SELECT last_insert_rowid();" );
		}

		/// <summary>
		/// 刪除資料
		/// </summary>
		/// <param name="table"></param>
		/// <returns>等於0 | 刪除失敗</returns>
		public int Delete(string table) {
			return ExecNonQuery( table, null );
		}

		#endregion

		#region 快速執行、章節操作相關函式

		/// <summary>
		/// 執行一個 SQL 指令
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns>傳回 執行 SQL 的 Adapter</returns>
		public SQLiteDataReader ExecReader( string cmd, params SQLiteParameter[] parameters ) {
			lock ( this ) {
				var sqlCommand = Commands( cmd, parameters );
				return sqlCommand.ExecuteReader( CommandBehavior.Default );
			}
		}

		/// <summary>
		/// 執行一個 SQL 指令，直行後會回傳一個純值。
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns>傳回執行結果之純值</returns>
		public object ExecScalar( string cmd, params SQLiteParameter[] parameters ) {
			lock ( this ) {
				SQLiteCommand sqlCommand = Commands( cmd, parameters );
				Object dataSets = sqlCommand.ExecuteScalar();
				if ( dataSets is DBNull ) {
					return null;
				}
				return dataSets;
			}
		}

		/// <summary>
		/// 執行一個 SQL 指令，直行後會回傳一個純值。
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <returns>傳回執行結果之純值</returns>
		public object ExecScalar( string cmd ) {
			return ExecScalar( cmd, null );
		}

		/// <summary>
		/// 執行一個 SQL 指令，直行後會回傳一個純值，然後進行型別轉換。
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns>傳回執行結果值的型別。</returns>
		public int ExecScalarInt( string cmd, params SQLiteParameter[] parameters ) {
			object dataSets = ExecScalar( cmd, parameters );
			return dataSets == null ? 0 : Convert.ToInt32( dataSets );
		}

		/// <summary>
		/// 執行一個 SQL 指令，直行後會回傳一個純值，然後進行型別轉換。
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <returns>傳回執行結果值的型別。</returns>
		public long ExecScalarInt64( string cmd ) {
			object dataSets = ExecScalar( cmd, null );
			return dataSets == null ? 0L : Convert.ToInt64( dataSets );
		}

		/// <summary>
		/// 執行一個 SQL 指令，直行後會回傳一個純值，然後進行型別轉換。
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <returns>傳回執行結果值的型別。</returns>
		public string ExecScalarStr( string cmd ) {
			return ExecScalarStr( cmd, null );
		}

		/// <summary>
		/// 執行一個 SQL 指令，直行後會回傳一個純值，然後進行型別轉換。
		/// </summary>
		/// <param name="cmd">SQL 指令</param>
		/// <param name="parameters">傳遞參數</param>
		/// <returns>傳回執行結果值的型別。</returns>
		public string ExecScalarStr( string cmd, params SQLiteParameter[] parameters ) {
			object dataSets = ExecScalar( cmd, parameters );
			return dataSets == null ? string.Empty : Convert.ToString( dataSets );
		}

		/// <summary>
		/// 資料庫是否存在
		/// </summary>
		public bool DbExists {
			get {
                try {
					SQLiteConnectionStringBuilder _builder = new SQLiteConnectionStringBuilder(_Connection.ConnectionString);
					return File.Exists(_builder.DataSource);
				} catch {
					return false;
				}
			}
		}

		/// <summary>
		/// 資料表是否存在
		/// </summary>
		/// <param name="tableName">資料表名稱</param>
		/// <returns></returns>
		public bool TableExists( string tableName ) {
			const string sql = "SELECT COUNT(1) FROM sqlite_master WHERE type=@type AND name=@name;";
			SQLiteParameter[] _params = {
				new SQLiteParameter( "@type", "table" ),
				new SQLiteParameter( "@name", tableName ),
			};
			return ExecScalarInt( sql, _params ) > 0;
		}

		/// <summary>
		/// 批次做事件 (不帶參數)
		/// </summary>
		/// <param name="sqlExecArray"></param>
		/// <returns></returns>
		public bool ExecNonQuery( string[] sqlExecArray ) {
			return ExecNonQuery( sqlExecArray, null );
		}

		/// <summary>
		/// 批次做事件 (堆棧方式連續做事件)
		/// </summary>
		/// <param name="sqlExecArray"></param>
		/// <param name="paramsArray"></param>
		/// <returns></returns>
		public bool ExecNonQuery( string[] sqlExecArray, SQLiteParameter[][] paramsArray ) {
			if ( sqlExecArray == null )
				return false;

			lock ( this ) {
				Open();
				SQLiteTransaction _trans = _Connection.BeginTransaction();
				try {
					for ( int i = 0; i < sqlExecArray.Length; i++ ) {
						var sqlCommand = paramsArray == null
							? Commands( sqlExecArray[i], null )
							: Commands( sqlExecArray[i], paramsArray[i] );
						sqlCommand.ExecuteNonQuery();
					}
					_trans.Commit();
;                   return true;
				} catch {
					_trans.Rollback();
					return false;
				} finally {
					_trans.Dispose();
				}
			}
		}

		/// <summary>
		/// 批次做事件 傳回 Transaction 動態事件
		/// </summary>
		/// <param name="sqlExecArray"></param>
		/// <param name="paramsArray"></param>
		/// <returns></returns>
		public SQLiteTransaction ExecNonQueryEx( string[] sqlExecArray, SQLiteParameter[][] paramsArray ) {
			if ( sqlExecArray == null )
				return null;

			lock ( this ) {
				Open();
				SQLiteTransaction _trans = _Connection.BeginTransaction();
				try {
					for ( int i = 0; i < sqlExecArray.Length; i++ ) {
						SQLiteCommand _cmd;
						if ( paramsArray == null ) {
							_cmd = Commands( sqlExecArray[ i ], null );
						} else {
							_cmd = Commands( sqlExecArray[ i ], paramsArray[ i ] );
						}
						_cmd.ExecuteNonQuery();
					}
				} catch {
					_trans.Rollback();
					_trans.Dispose();
					throw;
				}
				return _trans;
			}
		}

		#endregion

		#region 取得資料庫相關資訊

		/// <summary>
		/// 開啟資料庫時的狀態
		/// </summary>
		public bool DbState => _DbState;

		/// <summary>
		/// 傳回 _Connection。
		/// </summary>
		public SQLiteConnection DbConn {
			get {
				return _Connection;
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// SQlite 補充資料庫資料 (未來要設計成單一 Adapter 與 CommandBuilder 的版本)
		/// </summary>
		internal class AdapterCache : IDisposable {

			public DataTable _DataTable;
			public SQLiteDataAdapter _Adapter;
			public TableMapper _Caster;

			#region IDisposable Members

			/// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
			public void Dispose() {
				_DataTable.Dispose();
				_DataTable = null;
				_Adapter.Dispose();
				_Adapter = null;
				_Caster = null;
			}

			#endregion
		}

		private class QueryDataSet : IDisposable
			{
					#region 宣告

					/// <summary>
					/// 延遲指令群
					/// </summary>
					public SQLiteCommand Command;
					public SQLiteDataAdapter _Adapter;

					public DataTable Table;
					/// <summary>
					/// 建構子
					/// </summary>
					/// <param name="dataSet"> DataBase全稱</param>
					/// <param name="sqlCmd">SQL語法</param>
					/// <param name="para"> SQLiteParameter array</param>
					public QueryDataSet(SQLiteConnection dataSet, string sqlCmd, params SQLiteParameter[] para) {
						Command = new SQLiteCommand(sqlCmd, dataSet);
						Command.Parameters.Clear();
						Command.Connection = dataSet;
						Command.CommandText = sqlCmd;
						Command.CommandTimeout = 60; // 60 secs
						if (para != null) {
							Command.Parameters.AddRange(para);
						}
						Command.Prepare(); // 將 command 指令轉換為 DataBase 的型別
					}

					#region IDisposable Members

					/// <summary>
					/// 毀滅
					/// </summary>
					public void Dispose() {
						if (_Adapter != null) {
							_Adapter.Dispose();
							_Adapter = null;
						}
						if (Command != null) {
							Command.Dispose();
							Command = null;
						}
						if (Table != null) {
							Table.Dispose();
						}
					}
					#endregion

					#endregion

					#region Method

					/// <summary>
					/// 加入 SQLiteParameter[]
					/// </summary>
					/// <param name="parameters">SQLiteParameter[]</param>
					public void AddParams( params SQLiteParameter[] parameters ) {
						Command.Parameters.Clear();
						if (parameters != null) {
							Command.Parameters.AddRange( parameters );
						}
					}

					/// <summary>
					/// 針對執行的 SQL 文，如果是 SELECT 語法，則會取回 DataTable，再更新到 SQLite。
					/// </summary>
					/// <returns>兩種型態: 1.新的DataTable 2.暫存的DataTable.Clone</returns>
					public DataTable GetTable()
					{
						DataTable _retTable;
						if (Table == null)
						{
							//執行第一行指令這邊會先建立Table
							Table = new DataTable();
							Adapter.Fill( Table ); // 執行 SQL 語句並回寫到 DataSet
							_retTable = Table.Copy();
							Table.Clear();
							Table.AcceptChanges();
						}
						else {
							_retTable = Table.Clone();
							Adapter.Fill( _retTable );
						}
						return _retTable;
					}
					public SQLiteDataAdapter Adapter
					{
						get {
							if ( _Adapter == null ) {
							_Adapter = new SQLiteDataAdapter( Command );
							}
							return _Adapter;
						}
					}

					#endregion
				}
	}
}
