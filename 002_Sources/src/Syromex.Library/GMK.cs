using System;
using System.Text;
using System.IO;
using ZALRELIN;
using ZALRELIN.Configuration;
using ZALRELIN.Common;
using ZALRELIN.Device;
using System.Drawing;

namespace Syromex.Library
{
	#region Usings

	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Text;

	using ZALRELIN.Configuration;
	using ZALRELIN.Device;

	#endregion

	/// <summary>
	/// Configuration management
	/// </summary>
	public class GMK : IniFile
	{
		#region Static variables

		/// <summary>
		/// First created configuration manager.
		/// </summary>
		private static GMK instance;

		/// <summary>
		/// Application folder
		/// </summary>
		public static string AppDir;

		/// <summary>
		/// Local profile folder
		/// </summary>
		public static string LocalProfile;

		/// <summary>
		/// Profile folder
		/// </summary>
		protected static string profileFolder;

		#endregion

		#region Variables

		/// <summary>
		/// Global process configuration
		/// </summary>
		protected GMK.YLK processConf;

		/// <summary>
		/// Advance configuration
		/// </summary>
		protected GMK.AMK advanceConf;

		/// <summary>
		/// Known mobile configuration
		/// </summary>
		protected GMK.BMK knownMobileConf;

		/// <summary>
		/// Log configuration
		/// </summary>
		protected GMK.ZLK logConf;

		/// <summary>
		/// Conversion configuration
		/// </summary>
		protected GMK.CMK convertConf;

		/// <summary>
		/// Mobile configuration
		/// </summary>
		protected GMK.DMK mobileConf;

		/// <summary>
		/// Path configuration
		/// </summary>
		protected GMK.FMK pathConf;

		#endregion

		#region Static constructor

		/// <summary>
		/// Static Constructor.
		/// </summary>
		static GMK()
		{
			AppDir = Path.GetDirectoryName(ZJK.I);
			LocalProfile = AppDir;

			if (!OperatingSystemInfo.IsWindowsOS)
			{
				LocalProfile =
					Path.Combine(Path.GetDirectoryName(AppDir), "Profile");
			}

			profileFolder =
				PathUtils.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					ZJK.AB,
					ZJK.BB);

			if (!Directory.Exists(profileFolder))
			{
				Directory.CreateDirectory(profileFolder);
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="GMK"/> class.
		/// </summary>
		/// <param name="connectionString">Path to the linked database.</param>
		/// <param name="buildID">Current application build number.</param>
		/// <param name="productID">Current application identification.</param>
		/// <param name="productSN">Current application serial number.</param>
		public GMK(string connectionString, int buildID, string productID, string productSN)
			: base(connectionString)
		{
			if (instance == null)
			{
				instance = this;
			}

			this.processConf = new GMK.YLK(this, buildID, productID, productSN);
			this.advanceConf = new GMK.AMK(this);
			this.knownMobileConf = new GMK.BMK(this);
			this.logConf = new GMK.ZLK(this);
			this.convertConf = new GMK.CMK(this);
			this.mobileConf = new GMK.DMK(this);
			this.pathConf = new GMK.FMK(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GMK"/> class.
		/// </summary>
		/// <param name="connectionString">Path to the linked database.</param>
		public GMK(string connectionString)
			: this(connectionString, 0x332, string.Empty,  string.Empty)
		{
		}
		#endregion


		/// <summary>
		/// Log settings
		/// </summary>
		[Obsolete]
		protected ZLK LogConf
		{
			get
			{
				return this.logConf;
			}

			set
			{
				this.logConf = value;
			}
		}

		/// <summary>
		/// Mobile settings
		/// </summary>
		[Obsolete]
		protected DMK MobileConf
		{
			get
			{
				return this.mobileConf;
			}

			set
			{
				this.mobileConf = value;
			}
		}
		
		#region Properties
		/// <summary>
		/// Gets the profile folder
		/// </summary>
		/// <value>The profile folder.</value>
		public static string ProfileFolder
		{
			get { return profileFolder; }
		}

		/// <summary>
		/// First created configuration manager.
		/// </summary>
		public static GMK Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Folder of the linked database
		/// </summary>
		public string CurrentDir
		{
			get { return Path.GetDirectoryName(base.Z); }
		}

		/// <summary>
		/// Gets a configuration accessor for the specified category.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <returns>The category accessor.</returns>
		public GMK.XLK GetCategory(string category)
		{
			return new GMK.XLK(this, category);
		}

		/// <summary>
		/// Process configuration
		/// </summary>
		public GMK.YLK ProcessConfig
		{
			get { return this.processConf; }
		}

		/// <summary>
		/// Log configuration
		/// </summary>
		public GMK.ZLK LogConfig
		{
			get { return this.logConf; }
		}

		/// <summary>
		/// Advance configuration
		/// </summary>
		public GMK.AMK AdvanceConfig
		{
			get { return this.advanceConf; }
		}

		/// <summary>
		/// Known mobile configuration
		/// </summary>
		public GMK.BMK KnownMobileConfig
		{
			get { return this.knownMobileConf; }
		}

		/// <summary>
		/// Conversion configuration
		/// </summary>
		public GMK.CMK ConvertConfig
		{
			get { return this.convertConf; }
		}

		/// <summary>
		/// Mobile configuration
		/// </summary>
		public GMK.DMK MobileConfig
		{
			get { return this.mobileConf; }
		}

		/// <summary>
		/// Path configuration
		/// </summary>
		public GMK.FMK PathConfig
		{
			get { return this.pathConf; }
		}
		#endregion

		#region Nested type: BaseConf
		/// <summary>
		/// BaseConf
		/// </summary>
		public class XLK
		{
			#region Variables
			/// <summary>
			/// Configuration manager
			/// </summary>
			protected GMK cfgManager;

			/// <summary>
			/// Category name
			/// </summary>
			private string category;
			#endregion

			#region Constructor
			/// <summary>
			/// Initializes a new instance of the <see cref="XLK"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			/// <param name="category">The category.</param>
			public XLK(GMK owner, string category)
			{
				this.cfgManager = owner;
				this.category = category;
			}
			#endregion

			#region Methods

			/// <summary>
			/// Gets the string value key.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="defaultValue">The default value.</param>
			/// <returns></returns>
			public string GetString(string name, string defaultValue)
			{
				return this.cfgManager.GetString(this.category, name, defaultValue);
			}

			/// <summary>
			/// Gets the Boolean value key.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="defaultValue">The default value.</param>
			/// <returns></returns>
			public bool GetBool(string name, bool defaultValue)
			{
				return this.cfgManager.GetBoolean(this.category, name, defaultValue);
			}

			/// <summary>
			/// Gets the int value key.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="defaultValue">The default value.</param>
			/// <returns></returns>
			public int GetInt(string name, int defaultValue)
			{
				return this.cfgManager.GetInt32(this.category, name, defaultValue);
			}

			/// <summary>
			/// Gets the DateTime value key.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="defaultValue">The default value.</param>
			/// <returns></returns>
			public DateTime GetDateTime(string name, DateTime defaultValue)
			{
				return this.cfgManager.GetDateTime(this.category, name, defaultValue);
			}

			/// <summary>
			/// Gets the float value key.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="defaultValue">The default value.</param>
			/// <returns></returns>
			public float GetFloat(string name, float defaultValue)
			{
				return this.cfgManager.GetSingle(this.category, name, defaultValue);
			}

			/// <summary>
			/// Sets the Boolean value key.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="value">if set to <c>true</c> [value].</param>
			public void SetBool(string name, bool value)
			{
				this.cfgManager.SetValue(this.category, name, value);
			}

			/// <summary>
			/// Sets the DateTime value key.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="value">The value.</param>
			public void SetDateTime(string name, DateTime value)
			{
				this.cfgManager.SetValue(this.category, name, value);
			}

			/// <summary>
			/// Sets the float value key.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="value">The value.</param>
			public void SetFloat(string name, float value)
			{
				this.cfgManager.SetValue(this.category, name, value);
			}

			/// <summary>
			/// Sets the int value key.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="value">The value.</param>
			public void SetInt(string name, int value)
			{
				this.cfgManager.SetValue(this.category, name, value);
			}

			/// <summary>
			/// Sets the string value key.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="value">The value.</param>
			public void SetString(string name, string value)
			{
				this.cfgManager.SetValue(this.category, name, value);
			}

			/// <summary>
			/// Deletes this category.
			/// </summary>
			public void Delete()
			{
				this.cfgManager.RemoveSection(this.category);
			}

			/// <summary>
			/// Deletes the specified value.
			/// </summary>
			/// <param name="name">The value to delete.</param>
			public void Delete(string name)
			{
				this.cfgManager.RemoveKey(this.category, name);
			}
			#endregion

			#region Properties

			/// <summary>
			/// Gets the category name.
			/// </summary>
			/// <value>The name of the category.</value>
			public string CategoryName
			{
				get { return this.category; }
			}

			/// <summary>
			/// Gets the owner.
			/// </summary>
			/// <value>The owner.</value>
			public GMK Owner
			{
				get { return this.cfgManager; }
			}
			#endregion
		}
		#endregion

		#region Nested type: ProcessConfiguration
		/// <summary>
		/// Process configuration
		/// </summary>
		public class YLK : XLK
		{
			#region Variables

			/// <summary>
			/// Product identifier
			/// </summary>
			private const string ProductIdKey = "ProductId";

			/// <summary>
			/// Executable name
			/// </summary>
			private const string AppExeNameKey = "AppExeName";

			/// <summary>
			/// Default skin
			/// </summary>
			private const string DefaultSkinKey = "DefaultSkin";

			/// <summary>
			/// Default language
			/// </summary>
			private const string DefaultLanguageKey = "DefaultLanguage";

			/// <summary>
			/// Untrust verify again
			/// </summary>
			private const string CounterfeitingShowAgainKey = "CounterfeitingShowAgain";

            /// <summary>
            /// Reg key name
            /// </summary>
            private const string RegKeyN = "RegKeyN";

            /// <summary>
            /// Reg key d
            /// </summary>
            private const string RegKeyD = "RegKeyD";

            /// <summary>
            /// Uninstallator InnoSetup GUID key
            /// </summary>
            private const string RegGuid = "RegGuid";

			/// <summary>
			/// Build identifier
			/// </summary>
			private int buildId;

			/// <summary>
			/// Product identifier
			/// </summary>
			private string productId;

			/// <summary>
			/// Application serial
			/// </summary>
			private string productSerial;

			/// <summary>
			/// Uninstallator key name
			/// </summary>
			private string regKeyName;

			/// <summary>
			/// Uninstallator key
			/// </summary>
			private string regKey = StringTable.Get(1959);

			#endregion

			#region Constructor

			/// <summary>
			/// Initializes a new instance of the <see cref="YLK"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			/// <param name="buildId">The build id.</param>
			/// <param name="productId">The product id.</param>
			/// <param name="serialMark">The serial number.</param>
			public YLK(GMK owner, int buildId, string productId, string serialMark)
				: base(owner, "Process")
			{
				this.buildId = buildId;
				this.productId = productId;
				this.productSerial = serialMark;
				this.regKeyName = RXK.I(productId, buildId);
			}

			#endregion

			#region Properties

			/// <summary>
			/// Stored build Id, falling back to the current build Id
			/// </summary>
			public int InstalledBuildId
			{
				get
				{
					return this.GetInt("Version", this.BuildId);
				}

				set
				{
					this.SetInt("Version", value);
				}
			}

			/// <summary>
			/// Current build Id
			/// </summary>
			public int BuildId
			{
				get
				{
					return this.buildId;
				}

				set
				{
					this.SetInt("Version", value);
				}
			}

			/// <summary>
			/// Gets the product id.
			/// </summary>
			/// <value>The product id.</value>
			public string ProductId
			{
				get { return this.productId; }
			}

			/// <summary>
			/// Gets the product serial number.
			/// </summary>
			/// <value>The product serial.</value>
			public string ProductSerial
			{
				get { return this.productSerial; }
			}

			/// <summary>
			/// Gets the uninstaller key UID.
			/// </summary>
			/// <value>The uninstallator key UID.</value>
			public string RegKey
			{
				get { return this.regKey; }
			}

			/// <summary>
			/// Gets the uninstaller name key UID.
			/// </summary>
			/// <value>The uninstallator key UID.</value>
			public string RegKeyName
			{
				get { return this.regKeyName; }
			}
			
			/// <summary>
			/// Gets the p2p proxy.
			/// </summary>
			/// <value>The p2p proxy.</value>
			public string P2PProxy
			{
				get
				{
					return this.GetString("P2PProxy", StringTable.Get(1914));
				}

				set
				{
					this.SetString("P2PProxy", value);
				}
			}

			/// <summary>
			/// Gets the HTTP proxy.
			/// </summary>
			/// <value>The HTTP proxy.</value>
			public string HTTPProxy
			{
				get
				{
					return this.GetString("HTTPProxy", StringTable.Get(1944));
				}

				set
				{
					this.SetString("HTTPProxy", value);
				}
			}
			#endregion
		}
		#endregion

		#region Nested type: LogConfiguration
		/// <summary>
		/// Log configuration
		/// </summary>
		public class ZLK : XLK
		{
			#region Variables

			/// <summary>
			/// Enable trace log
			/// </summary>
			private bool traceViewer;

			/// <summary>
			/// Enable debug log
			/// </summary>
			private bool debugViewer;

            /// <summary>
            /// Trace view key
            /// </summary>
            private const string TraceViewKey = "TraceView";

            /// <summary>
            /// Debug view key
            /// </summary>
            private const string DebugViewKey = "DebugView";

            /// <summary>
            /// Daemon-session log
            /// </summary>
            private const string SessionLogKey = "SessionLog";

            /// <summary>
            /// Adb daemon log
            /// </summary>
            private const string AdbLogKey = "AdbLog";

			#endregion

			#region Constructor

			/// <summary>
			/// Initializes a new instance of the <see cref="ZLK"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public ZLK(GMK owner)
				: base(owner, "LogConfiguration")
			{
				this.traceViewer = this.GetBool(TraceViewKey, false);
				this.debugViewer = this.GetBool(DebugViewKey, true);
				Tracer.TraceLevel = this.OutputLevel;
			}

			#endregion

			#region Properties

			/// <summary>
			/// Enable Realtime mode
			/// </summary>
			public bool Realtime
			{
				get
				{
					return this.GetBool("Realtime", false);
				}

				set
				{
					Debug.AutoFlush = value;
					Trace.AutoFlush = value;

					this.SetBool("Realtime", value);
				}
			}

			/// <summary>
			/// Enable session log
			/// </summary>
            public bool SessionLog
			{
				get
				{
                    return this.GetBool(SessionLogKey, false);
				}

				set
				{
                    this.SetBool(SessionLogKey, value);
				}
			}

			/// <summary>
			/// Output to adb log file or not.
			/// </summary>
			public bool AdbLog
			{
				get
				{
                    return this.GetBool(AdbLogKey, true);
				}

				set
				{
                    this.SetBool(AdbLogKey, value);
				}
			}

			/// <summary>
            /// Gets or sets a value indicating whether [trace viewer].
			/// </summary>
            /// <value><c>true</c> if [trace viewer]; otherwise, <c>false</c>.</value>
			public bool TraceViewer
			{
				get { return this.traceViewer; }
				set { this.SetBool(TraceViewKey, value); }
			}

			/// <summary>
            /// Gets or sets a value indicating whether [debug viewer].
			/// </summary>
			/// <value><c>true</c> if [debug viewer]; otherwise, <c>false</c>.</value>
			public bool DebugViewer
			{
				get { return this.debugViewer; }
				set { this.SetBool(DebugViewKey, value); }
			}

			/// <summary>
            /// Gets or sets the output level.
			/// </summary>
			/// <value>The output level.</value>
			public LogLevel OutputLevel
			{
				get { return (LogLevel)this.GetInt("OutputLevel", 17); }
				set
				{
					Tracer.TraceLevel = value;
					this.SetInt("OutputLevel", (int)value);
				}
			}
			#endregion
		}
		#endregion

		#region Nested type: AdvanceConfiguration
		/// <summary>
		/// Advance configuration
		/// </summary>
		public class AMK : XLK
		{
			#region Variables
			/// <summary>
			/// Download folder
			/// </summary>
			private const string DownloadPathKey = "DownloadPath";

			/// <summary>
			/// Mobile platform filter
			/// </summary>
			private const string MobilePlatformFilterKey = "MobilePlatformFilter";

			/// <summary>
			/// Show Unknown device hint
			/// </summary>
			private const string ShowUnknownDeviceKey = "ShowUnknownDevice";

            /// <summary>
            /// HistoryDatabaseAltered
            /// </summary>
            private const string HistoryTableAlteredKey = "HistoryTableAltered";

            /// <summary>
            /// Auto-update driver database
            /// </summary>
            private const string AutoUpdateDriverDbKey = "AutoUpdateDriverDb";

			/// <summary>
			/// Use self driver database
			/// </summary>
			private const string UseSelfDriverDbKey = "UseSelfDriverDb";

			/// <summary>
			/// Mark D'n'D set up completed or not
			/// </summary>
			private const string DaemonDownloadOKKey = "DaemonDownloadOK";

			/// <summary>
			/// Remote ignore error database path
			/// </summary>
			private string local_remoteIgnoreErrorDb;

			/// <summary>
			/// Local ignore error database path
			/// </summary>
			private string local_ignoreErrorFolder;

			/// <summary>
			/// Uninstall driver path
			/// </summary>
			private string local_uninstallDriverPath;

			/// <summary>
			/// Remote apple driver path
			/// </summary>
			private string local_remoteAppleDriver;

			/// <summary>
			/// Local resource path
			/// </summary>
			private string local_resourcePath;

			/// <summary>
			/// Local package path
			/// </summary>
			private string local_packagePath;

			/// <summary>
			/// Local apple driver name
			/// </summary>
			private string local_appleDriverName;

			/// <summary>
			/// local driver folder
			/// </summary>
			private string local_driverFolder;

			/// <summary>
			/// Local log file
			/// </summary>
			private string local_LogFolder;

			/// <summary>
			/// Local android driver name
			/// </summary>
			private string local_androidDriverName;

			/// <summary>
			/// Remote android driver path
			/// </summary>
			private string
				local_remoteAndroidDriver;

			/// <summary>
			/// Remote folder
			/// </summary>
			private string local_remoteFolder;

			/// <summary>
			/// Local cloud path
			/// </summary>
			private string local_MyCloudPath;

			/// <summary>
			/// local work folder
			/// </summary>
			private string local_workFolder;

			/// <summary>
			/// android driver file name
			/// </summary>
			private const string errAdriver_andrdUsb = "driver_androidusb.zip";

			/// <summary>
			/// apple driver file name
			/// </summary>
			private const string errAdriver_appleUsb = "driver_appleusb.zip";

			/// <summary>
			/// IgnoreError database file name
			/// </summary>
			private const string errDbName = "SEIgnore.db";

			/// <summary>
			/// To save temp download files
			/// </summary>
			private string tempFolder;

			/// <summary>
			/// Cloud root folder
			/// </summary>
			private string cloudRootFolder;
			#endregion

			#region Constructor

			/// <summary>
			/// Initializes a new instance of the <see cref="AMK"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public AMK(GMK owner)
				: base(owner, "AdvanceConfiguration")
			{
				string appDir = AppDir;
				this.local_remoteFolder = LocalProfile;
				if (MYK.I(this.local_remoteFolder, AppDir))
				{
					if (
						!this.local_remoteFolder.EndsWith(base.CategoryName))
					{
						this.local_remoteFolder = Path.Combine(
							LocalProfile,
							base.CategoryName);
					}
				}

				this.local_workFolder = Path.Combine(LocalProfile, base.CategoryName);
				this.local_remoteIgnoreErrorDb = Path.Combine(this.local_remoteFolder, errDbName);
				this.local_remoteAndroidDriver = Path.Combine(this.local_remoteFolder, errAdriver_andrdUsb);
				this.local_remoteAppleDriver = Path.Combine(this.local_remoteFolder, errAdriver_appleUsb);

				if (OperatingSystemInfo.IsWindowsOS)
				{
					this.local_appleDriverName =
					   Path.Combine(
						   appDir,
						   StringTable.Get(3810));
					this.local_androidDriverName =
						Path.Combine(
							appDir,
							StringTable.Get(3825));
				}
				else
				{
					this.local_appleDriverName =
					   Path.Combine(
						   appDir,
						   StringTable.Get(3850));
					this.local_androidDriverName =
						Path.Combine(
							appDir,
							StringTable.Get(3857));
				}

				string currentDir = this.CurrentDir;
				this.local_MyCloudPath = currentDir;
				this.local_resourcePath = Path.Combine(currentDir, StringTable.Get(3874));
				this.local_packagePath = Path.Combine(currentDir, StringTable.Get(3905));
				this.local_driverFolder = Path.Combine(currentDir, errAdriver_andrdUsb);
				this.local_ignoreErrorFolder = Path.Combine(currentDir, errDbName);
				this.local_LogFolder = Path.Combine(currentDir, StringTable.Get(3942));
				this.local_uninstallDriverPath = Path.Combine(currentDir, errAdriver_appleUsb);

				if (this.UseSelfDriverDb)
				{
					this.local_ignoreErrorFolder = this.local_remoteIgnoreErrorDb;
				}

                this.tempFolder = Path.Combine(currentDir, StringTable.Get(3510));

				string commonAppFolder = Path.Combine(GMK.ProfileFolder, "pine");
				this.cloudRootFolder = Path.Combine(commonAppFolder, "CloudRoot");
			}
			#endregion

			#region Properties

			/// <summary>
			/// Gets the category folder under the profile folder.
			/// </summary>
			/// <value>The category folder.</value>
			public string CurrentDir
			{
				get { return Path.Combine(GMK.ProfileFolder, base.CategoryName); }
			}

			/// <summary>
			/// Gets or sets the local work folder.
			/// </summary>
			/// <value>The local work folder.</value>
			public string LocalWorkFolder
			{
				get
				{
					return local_workFolder;
				}

				set
				{
					local_workFolder = value;
				}
			}

			/// <summary>
			/// Remote database/driver resources url
			/// </summary>
			public string HostUrl
			{
				get
				{
                    return StringTable.Get(2125);
				}
			}

			/// <summary>
			/// Gets the official site.
			/// </summary>
			/// <value>The official site.</value>
			public string OfficialSite
			{
				get
				{
                    return StringTable.Get(2168);
				}
			}

            /// <summary>
            /// Gets a value indicating whether [allow back product map check].
            /// </summary>
            /// <value><c>true</c> if [allow back product map check]; otherwise, <c>false</c>.</value>
			public bool AllowBackProductMapCheck
			{
                get { return this.GetBool("AllowBackProductMapCheck", true); }
			}

			/// <summary>
			/// Gets or sets a value indicating whether [allow remots update].
			/// </summary>
			/// <value><c>true</c> if [allow remots update]; otherwise, <c>false</c>.</value>
			public bool AllowRemotsUpdate
			{
                get { return this.GetBool("AllowRemotsUpdate", true); }
                set { this.SetBool("AllowRemotsUpdate", value); }
			}

			/// <summary>
			/// Gets the local driver folder.
			/// </summary>
			/// <value>The local driver folder.</value>
			public string LocalDriverFolder
			{
				get
				{
					return local_driverFolder;
				}
			}

			/// <summary>
			/// Gets the remote android driver path.
			/// </summary>
			/// <value>The remote android driver path.</value>
			public string RemoteAndroidDriver
			{
				get
				{
					return local_remoteAndroidDriver;
				}
			}

			/// <summary>
			/// Gets the remote folder.
			/// </summary>
			/// <value>The remote folder.</value>
			public string RemoteFolder
			{
				get
				{
					return local_remoteFolder;
				}
			}

			/// <summary>
			/// Gets the local cloud path.
			/// </summary>
			/// <value>The local cloud path.</value>
			public string LocalCloudPath
			{
				get
				{
					return this.local_MyCloudPath;
				}
			}

			/// <summary>
			/// Gets a value indicating whether the own driver database is used.
			/// </summary>
			/// <value><c>true</c> if the own driver database is used; otherwise, <c>false</c>.</value>
			public bool UseSelfDriverDb
			{
				get { return this.GetBool(StringTable.Get(2279), false); }
			}

			/// <summary>
			/// Gets the log file.
			/// </summary>
			/// <value>The log file.</value>
			public string LogFile
			{
				get
				{
					return this.local_LogFolder;
				}
			}

			/// <summary>
			/// Gets or sets the download folder.
			/// </summary>
			/// <value>The download folder.</value>
			public string DownloadFolder
			{
				get
				{
					return this.GetString(StringTable.Get(2310), this.CurrentDir);
				}

				set
				{
					this.SetString(StringTable.Get(2310), value);
				}
			}

            /// <summary>
            /// Gets or sets a value indicating whether this instance is ignore history saved.
            /// </summary>
            /// <value><c>true</c> if this instance is ignore history saved; otherwise, <c>false</c>.</value>
            public bool IgnoreHistorySaved 
			{
				get
				{
                    return this.GetBool(HistoryTableAlteredKey, false);
				}

				set
				{
                    this.SetBool(HistoryTableAlteredKey, value);
				}
			}

			/// <summary>
			/// Gets the release folder name.
			/// </summary>
			/// <value>The release folder name.</value>
			public string ReleaseFolderName
			{
				get { return StringTable.Get(2374); }
			}

			/// <summary>
			/// Gets the apple downloader path.
			/// </summary>
			/// <value>The apple downloader.</value>
			public string OutdateAppleDownloader
			{
				get { return local_appleDriverName; }
			}

			/// <summary>
			/// Gets the android downloader path.
			/// </summary>
			/// <value>The android downloader.</value>
			public string OutdateAndroidDownloader
			{
				get { return local_androidDriverName; }
			}

			/// <summary>
			/// Gets the remote ignore error database.
			/// </summary>
			/// <value>The remote ignore error database.</value>
			public string RemoteIgnoreErrorDatabase
			{
				get
				{
					return local_remoteIgnoreErrorDb;
				}
			}

			/// <summary>
			/// Gets the local ignore error database.
			/// </summary>
			/// <value>The local ignore error database.</value>
			public string LocalIgnoreErrorDatabase
			{
				get
				{
					return local_ignoreErrorFolder;
				}
			}

			/// <summary>
			/// Gets the local resource path.
			/// </summary>
			/// <value>The local resource path.</value>
			public string LocalResourcePath
			{
				get
				{
					return local_resourcePath;
				}
			}

			/// <summary>
			/// Gets the local package path.
			/// </summary>
			/// <value>The local package path.</value>
			public string LocalPackagePath
			{
				get
				{
					return local_packagePath;
				}
			}

			/// <summary>
			/// Gets the git signin URL.
			/// </summary>
			/// <value>The git resource URL.</value>
			public string GitSignInUrl
			{
				get
				{
					return StringTable.Get(2385);
				}
			}

			/// <summary>
			/// Gets the known device information URL.
			/// </summary>
			/// <value>The known device information URL.</value>
			public string KnownDeviceInformationUrl
			{
				get
				{
					return StringTable.Get(2517);
				}
			}

            /// <summary>
            /// Gets the host official site.
            /// </summary>
            /// <value>The host official site.</value>
            public string HostOfficialSite 
			{
				get
				{
                    return StringTable.Get(2644);
				}
			}

            /// <summary>
			/// Gets the release note address.
            /// </summary>
			/// <value>The release note address.</value>
			public string PineReleaseNote
			{
                get { return StringTable.Get(2759); }
			}

			/// <summary>
			/// Gets the driver list URL.
			/// </summary>
			/// <value>The driver list URL.</value>
			public string DriverListUrl
			{
				get { return StringTable.Get(2878); }
			}

			/// <summary>
			/// Gets the remote apple driver path.
			/// </summary>
			/// <value>The remote apple driver path.</value>
			public string RemoteAppleDriver
			{
				get
				{
					return this.local_remoteAppleDriver;
				}
			}

			/// <summary>
			/// Gets the uninstall driver path.
			/// </summary>
			/// <value>The uninstall driver path.</value>
			public string LocalUninstallDriverPath
			{
				get
				{
					return this.local_uninstallDriverPath;
				}
			}

			/// <summary>
			/// Gets the update information URL.
			/// </summary>
			/// <value>The update information URL.</value>
			public string UpdateInfoUrl
			{
				get { return StringTable.Get(3028); }
			}

			/// <summary>
			/// Gets the support URL.
			/// </summary>
			/// <value>The support URL.</value>
			public string SupportUrl
			{
				get { return StringTable.Get(3180); }
			}

			/// <summary>
			/// Gets the local apple driver.
			/// </summary>
			/// <value>The local apple driver.</value>
			public string LocalApplemDriver
			{
				get
				{
					string appFolder = string.Empty;
					if (OperatingSystemInfo.IsWindowsOS)
					{
						appFolder = StringTable.Get(3293);
					}
					else
					{
						appFolder = StringTable.Get(3328);
					}

					return Path.Combine(AppDir, appFolder);
				}
			}

			/// <summary>
			/// Gets the local zalrelin driver.
			/// </summary>
			/// <value>The local zalrelin driver.</value>
			public string LocalZalrelinDriver
			{
				get
				{
					string appFolder = string.Empty;
					if (OperatingSystemInfo.IsWindowsOS)
					{
						appFolder = StringTable.Get(3355);
					}
					else
					{
						appFolder = StringTable.Get(3400);
					}

					string exactlyPath = PathUtils.Combine(AppDir, StringTable.Get(3437), appFolder);
					if (!File.Exists(exactlyPath))
					{
						exactlyPath = PathUtils.Combine(
							  AppDomain.CurrentDomain.BaseDirectory,
							  StringTable.Get(3462),
							  StringTable.Get(3437),
							  appFolder);
					}

					return exactlyPath;
				}
			}

			/// <summary>
			/// Gets the local cloud root path.
			/// </summary>
			/// <value>The local cloud root path.</value>
			public string LocalCloudRootPath
			{
				get
				{
					return this.cloudRootFolder;
				}
			}

			/// <summary>
			/// Gets the temp driver folder.
			/// </summary>
			/// <value>The temp driver folder.</value>
			public string TempDriverFolder
			{
				get
				{
					return Path.Combine(LocalProfile, "driver.temp");
				}
			}

			/// <summary>
			/// Gets the temp folder under the local profile.
			/// </summary>
			/// <value>The profile temp folder.</value>
			public string ProfileTempFolder
			{
				get
				{
					return Path.Combine(LocalProfile, StringTable.Get(3510));
				}
			}

			/// <summary>
			/// Gets the temp folder.
			/// </summary>
			/// <value>The temp folder.</value>
			public string TempFolder
			{
				get
				{
					return tempFolder;
				}
			}

            /// <summary>
            /// Gets or sets a value indicating whether the error database is updated automatically.
            /// </summary>
			public bool AllowAutoUpdateErrorDatabase
			{
                get { return this.GetBool(AutoUpdateDriverDbKey, true); }
                set { this.SetBool(AutoUpdateDriverDbKey, value); }
			}

			/// <summary>
			/// Gets or sets a value indicating whether [show unknown device].
			/// </summary>
			/// <value><c>true</c> if [show unknown device]; otherwise, <c>false</c>.</value>
			public bool ShowUnknownDevice
			{
				get { return this.GetBool(StringTable.Get(3570), false); }
				set { this.SetBool(StringTable.Get(3570), value); }
			}

			/// <summary>
			/// Gets or sets a value indicating whether [daemon download OK].
			/// </summary>
			/// <value><c>true</c> if [daemon download OK]; otherwise, <c>false</c>.</value>
			public bool DaemonDownloadOK
			{
				get { return this.GetBool(StringTable.Get(3595), false); }
				set { this.SetBool(StringTable.Get(3595), value); }
			}

			/// <summary>
			/// Gets or sets a value indicating whether [driver manager is open].
			/// </summary>
			/// <value><c>true</c> if [driver manager is open]; otherwise, <c>false</c>.</value>
			public bool DriverManagerIsOpen
			{
                get { return this.GetBool("DriverManagerIsOpen", true); }
                set { this.SetBool("DriverManagerIsOpen", value); }
			}

			/// <summary>
			/// Gets the platform filter.
			/// </summary>
			/// <value>The platform filter.</value>
			public string PlatformFilter
			{
				get { return CVK.I(this.GetString(StringTable.Get(3637), StringTable.Get(3664))); }
			}

			/// <summary>
			/// Gets a value indicating whether [check driver update].
			/// </summary>
			/// <value><c>true</c> if [check driver update]; otherwise, <c>false</c>.</value>
			public bool CheckDriverUpdate
			{
				get { return this.GetBool(StringTable.Get(3671), true); }
			}

			/// <summary>
			/// Gets a value indicating whether [check app update].
			/// </summary>
			/// <value><c>true</c> if [check app update]; otherwise, <c>false</c>.</value>
			public bool CheckAppUpdate
			{
				get { return this.GetBool(StringTable.Get(3678), true); }
			}
			#endregion
		}
		#endregion

		#region Nested type: KnownMobileConfiguration
		/// <summary>
		/// Known device configuration
		/// </summary>
		public class BMK : XLK
		{
			/// <summary>
			/// Unknown devices
			/// </summary>
			private const string UnknownDevices = "UnknownDevices";

			#region Constructor

			/// <summary>
			/// Initializes a new instance of the <see cref="BMK"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public BMK(GMK owner)
				: base(owner, "KnownMobileConfiguration")
			{
			}
			#endregion

			#region Methods

			/// <summary>
			/// Gets the model.
			/// </summary>
			/// <param name="mobileUID">The mobile UID.</param>
			/// <returns></returns>
			public string GetModel(string mobileUID)
			{
				return this.GetString(mobileUID, string.Empty);
			}

			/// <summary>
			/// Sets the model.
			/// </summary>
			/// <param name="mobileUID">The mobile UID.</param>
			/// <param name="model">The model.</param>
			public void SetModel(string mobileUID, string model)
			{
				this.SetString(mobileUID, model);
			}
			#endregion
		}
		#endregion

		#region Nested type: ConvertConfiguration
		/// <summary>
		/// Tasks conversion configuration
		/// </summary>
		public class CMK : XLK
		{
			#region Variables
			/// <summary>
			/// Default video format
			/// </summary>
			private const string DefaultVideoFormatKey = "DefaultVideoFormat";

			/// <summary>
			/// Default AudioFormat
			/// </summary>
			private const string DefaultAudioFormatKey = "DefaultAudioFormat";

			/// <summary>
			/// Resolution
			/// </summary>
			private const string ResolutionKey = "Resolution";

			/// <summary>
			/// Output folder
			/// </summary>
			private const string OutputDirKey = "OutputDir";

			/// <summary>
			/// Write log
			/// </summary>
			private const string WriteLogKey = "WriteLog";

			/// <summary>
			/// Video quality
			/// </summary>
			private const string VideoQualityKey = "VideoQuality";

			/// <summary>
			/// Automatic conversion
			/// </summary>
			private const string AutoConvertKey = "AutoConvert";

			/// <summary>
			/// Max simultaneous conversions
			/// </summary>
			private const string MaxSimultaneousConvertsKey = "MaxSimultaneousConverts";
			#endregion

			#region Constructor
			/// <summary>
			/// Initializes a new instance of the <see cref="CMK"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public CMK(GMK owner)
				: base(owner, "ConvertConfiguration")
			{
			}
			#endregion

			#region Properties

			/// <summary>
			/// Gets or sets a value indicating whether [write log].
			/// </summary>
			/// <value><c>true</c> if [write log]; otherwise, <c>false</c>.</value>
			public bool WriteLog
			{
				get { return this.GetBool(WriteLogKey, true); }
				set { this.SetBool(WriteLogKey, value); }
			}

			/// <summary>
			/// Default conversion video format
			/// </summary>
			public string defaultVideoFormat
			{
				get { return this.GetString(DefaultVideoFormatKey, ".mp4"); }
				set { this.SetString(DefaultVideoFormatKey, value); }
			}

			/// <summary>
			/// Default Audio format
			/// </summary>
			public string defaultAudioFormat
			{
				get { return this.GetString(DefaultAudioFormatKey, ".mp3"); }
				set { this.SetString(DefaultAudioFormatKey, value); }
			}

			/// <summary>
			/// Video quality
			/// </summary>
			public VideoQuality VideoConvertQuality
			{
				get
				{
					string videoConvertQuality = this.GetString(VideoQualityKey, "Normal");
					VideoQuality vq;
					try
					{
						vq = (VideoQuality)Enum.Parse(typeof(VideoQuality), videoConvertQuality);
					}
					catch
					{
						vq = VideoQuality.Normal;
					}

					return vq;
				}

				set
				{
					this.SetString(VideoQualityKey, value.ToString());
				}
			}

			/// <summary>
			/// Video resolution
			/// </summary>
			public VideoResolution VideoConvertSize
			{
				get
				{
					string videoConvertSize = this.GetString(ResolutionKey, "Auto");
					VideoResolution vr;
					try
					{
						vr = (VideoResolution)Enum.Parse(typeof(VideoResolution), videoConvertSize);
					}
					catch
					{
						vr = VideoResolution.Auto;
					}

					return vr;
				}

				set
				{
					this.SetString(ResolutionKey, value.ToString());
				}
			}

			/// <summary>
			/// Gets the video preview box size.
			/// </summary>
			/// <value>The size of the video preview box.</value>
			public Size VideoPreviewBoxSize
			{
				get
				{
					switch (this.VideoConvertSize)
					{
						default:
							return new Size(320, 240);

						case VideoResolution.HVGA:
							return new Size(480, 320);

						case VideoResolution.WVGA:
							return new Size(800, 480);

						case VideoResolution.Auto:
						case VideoResolution.Keep:
							return Size.Empty;
					}
				}
			}

			/// <summary>
			/// Whether the output dir is empty.
			/// </summary>
			public bool OutputDirEmpty
			{
				get { return string.IsNullOrEmpty(this.GetString(OutputDirKey, string.Empty)); }
			}

			/// <summary>
			/// Default output directory under the profile folder
			/// </summary>
			public string DefaultOutputDir
			{
				get
				{
					return Path.Combine(GMK.ProfileFolder, StringTable.Get(4234));
				}
			}

			/// <summary>
			/// Output directory
			/// </summary>
			public string OutputDir
			{
				get
				{
					string outputDir = this.GetString(OutputDirKey, string.Empty);
					if (!string.IsNullOrEmpty(outputDir))
					{
						return outputDir;
					}

					return this.DefaultOutputDir;
				}

				set
				{
					this.SetString(OutputDirKey, value);
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether [automatic convert].
			/// </summary>
			/// <value><c>true</c> if [automatic convert]; otherwise, <c>false</c>.</value>
			public bool AutoConvert
			{
				get { return this.GetBool(AutoConvertKey, false); }
				set { this.SetBool(AutoConvertKey, value); }
			}

			/// <summary>
			/// Gets the max simultaneous conversions.
			/// </summary>
			/// <value>The max simultaneous conversions.</value>
			public int MaxSimultaneousConverts
			{
				get
				{
					switch (this.MaxSimultaneousConvertsCount)
					{
						case LMK.Z:
							return Environment.ProcessorCount;
					}

					return 1;
				}
			}

			/// <summary>
			/// Gets or sets the max simultaneous converts count.
			/// </summary>
			/// <value>The max simultaneous converts count.</value>
			public LMK MaxSimultaneousConvertsCount
			{
				get { return (LMK)this.GetInt(MaxSimultaneousConvertsKey, 1); }
				set { this.SetInt(MaxSimultaneousConvertsKey, (int)value); }
			}
			#endregion
		}
		#endregion

		#region Nested type: MobileConfiguration
		/// <summary>
		/// In-application mobile operation configuration
		/// </summary>
		public class DMK : XLK
		{
			#region Variables

			/// <summary>
			/// Mobile Go Backup database path key
			/// </summary>
			private const string MobileGoBackupPath = "MobileGoBackupPath";

			/// <summary>
			/// Whether the old exchange folder content was moved
			/// </summary>
			private bool needMove008To028;

			/// <summary>
			/// LastAppUpdateTime
			/// </summary>
			private string lastAppUpdateTimeKey = "LastAppUpdateTime";

			/// <summary>
			/// Auto check key
			/// </summary>
			private string autoCheckKey = StringTable.Get(4826);

			/// <summary>
			/// LastOnlineUpdateTime
			/// </summary>
			private string lastOnlineUpdateTimeKey = "LastOnlineUpdateTime";

			/// <summary>
			/// Root exchange dirs key
			/// </summary>
			private string rootExchangeDirsKey = StringTable.Get(4896);

			/// <summary>
			/// IgnoreMVLAtExport
			/// </summary>
			private string ignoreMvlAtExportKey = "IgnoreMVLAtExport";

			/// <summary>
			/// NeedMove008To028
			/// </summary>
			private string needMoveKey = "NeedMove008To028";

			/// <summary>
			/// ConvertProfile
			/// </summary>
			private string convertProfileKey = "ConvertProfile";

			/// <summary>
			/// Scripts folder key
			/// </summary>
			private string dmScriptsKey = "IgnoreHardwareAcceleration";

			/// <summary>
			/// Last export dir key
			/// </summary>
			private string lastExportDirKey = StringTable.Get(5109);

			/// <summary>
			/// Export history key
			/// </summary>
			private string exportHistoryKey = StringTable.Get(5150);

			/// <summary>
			/// Import history key
			/// </summary>
			private string importHistoryKey = StringTable.Get(5189);

			/// <summary>
			/// UseLastExchangePath
			/// </summary>
			private string useLastExchangePathKey = "UseLastExchangePath";

			/// <summary>
			/// Mobile database export dir key
			/// </summary>
			private string mobileDbExportDirKey = StringTable.Get(5261);

			/// <summary>
			/// Recent exchange dirs key
			/// </summary>
			private string recentExchangeDirsKey = StringTable.Get(5314);

			/// <summary>
            /// Root default exchange dir
			/// </summary>
			private string defaultExchangeDir = string.Empty;

			#endregion

			#region Constructor

			/// <summary>
			/// Initializes a new instance of the <see cref="DMK"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public DMK(GMK owner)
				: base(owner, "MobileConfiguration")
			{
				string profileExchangeFolder = this.ProfileExchangeDir;
				this.defaultExchangeDir = Path.Combine(profileExchangeFolder, "PineExchange");
			}
			#endregion

			#region Properties

			/// <summary>
			/// Gets or sets a value indicating whether [need move008 to028].
			/// </summary>
			/// <value><c>true</c> if [need move008 to028]; otherwise, <c>false</c>.</value>
			public bool NeedMove008To028
			{
                get { return this.GetBool(this.needMoveKey, true); }
                set { this.SetBool(this.needMoveKey, value); }
			}

			/// <summary>
			/// Gets or sets the ConvertProfile
			/// </summary>
			/// <value>The conversion profile.</value>
			public string ConvertProfile
			{
				get
				{
                    return this.GetString(this.convertProfileKey, "Mp4 File");
				}

				set
				{
                    this.SetString(this.convertProfileKey, value);
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether [use last exchange path].
			/// </summary>
			/// <value>
			///   <c>true</c> if [use last exchange path]; otherwise, <c>false</c>.
			/// </value>
			public bool UseLastExchangePath
			{
                get { return this.GetBool(this.useLastExchangePathKey, true); }
                set { this.SetBool(this.useLastExchangePathKey, value); }
			}

			/// <summary>
			/// Gets or sets a value indicating whether [enable auto check].
			/// </summary>
			/// <value><c>true</c> if [enable auto check]; otherwise, <c>false</c>.</value>
			public bool EnableAutoCheck
			{
				get { return this.GetBool(this.autoCheckKey, true); }
				set { this.SetBool(this.autoCheckKey, value); }
			}

			/// <summary>
			/// Gets or sets the last application update time.
			/// </summary>
			/// <value>The last application update time.</value>
			public DateTime LastAppUpdateTime
			{
				get { return this.GetDateTime(this.lastAppUpdateTimeKey, DateTime.MinValue); }
				set { this.SetDateTime(this.lastAppUpdateTimeKey, value); }
			}

			/// <summary>
			/// Gets or sets the last online update time.
			/// </summary>
			/// <value>The last online update time.</value>
			public DateTime LastOnlineUpdateTime
			{
				get { return this.GetDateTime(this.lastOnlineUpdateTimeKey, DateTime.MinValue); }
				set { this.SetDateTime(this.lastOnlineUpdateTimeKey, value); }
			}

			/// <summary>
			/// Gets the root exchange dir.
			/// </summary>
			/// <value>The root exchange dir.</value>
			public string RootExchangeDir
			{
				get
				{
					string personalFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					if (!OperatingSystemInfo.IsWindowsOS)
					{
						personalFolder = Path.Combine(personalFolder, StringTable.Get(4351));
					}

					string rootExhangeDir;
					if (!string.IsNullOrEmpty(personalFolder))
					{
						rootExhangeDir = PathUtils.Combine(
							personalFolder,
							ZJK.AB,
							ZJK.BB,
							this.CategoryName);
						if (!this.needMove008To028 && !OperatingSystemInfo.IsWindowsOS)
						{
							DirectoryInfo old_008Folder =
							   new DirectoryInfo(
									PathUtils.Combine(personalFolder, ZJK.BB, this.CategoryName));
							if (old_008Folder .Exists)
							{
								FileInfo[] files = old_008Folder.GetFiles("*.*");
								if (files.Length > 0)
								{
									this.needMove008To028 = true;
									try
									{
										Directory.CreateDirectory(rootExhangeDir);
									}
									catch (Exception ex)
									{
										Tracer.TraceException(ex);
									}

									foreach (var item in files)
									{
										try
										{
											item.MoveTo(Path.Combine(rootExhangeDir, item.Name));
										}
										catch (IOException)
										{
											item.Delete();
										}
										catch (Exception ex)
										{
											Tracer.TraceException("convert ./pine to ./008 occure error, ", ex);
										}
									}
								}
							}
						}
					}
					else
					{
						rootExhangeDir = Path.Combine(GMK.ProfileFolder, this.CategoryName);
					}

					if (!Directory.Exists(rootExhangeDir))
					{
						try
						{
							Directory.CreateDirectory(rootExhangeDir);
						}
						catch (Exception ex)
						{
							Tracer.TraceException(ex);
						}
					}

					return rootExhangeDir;
				}
			}

			/// <summary>
			/// Gets or sets the scripts folder.
			/// </summary>
			/// <value>The scripts folder.</value>
			public string DMScripts
			{
				get { return this.GetString(this.dmScriptsKey, this.RootExchangeDir); }
				set
				{
					this.SetString(this.dmScriptsKey, value);
				}
			}

			/// <summary>
			/// Gets the mobile db exchange dir.
			/// </summary>
			/// <value>The mobile db exchange dir.</value>
			public string MobileDbExchangeDir
			{
				get
				{
					string personalFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

					string mobileDbExchangeDir;
					if (!string.IsNullOrEmpty(personalFolder))
					{
						mobileDbExchangeDir = PathUtils.Combine(personalFolder, ZJK.AB, this.Owner.ProcessConfig.ProductId, "MobileCache");
					}
					else
					{
						mobileDbExchangeDir = Path.Combine(GMK.ProfileFolder, "MobileCache");
					}

					if (!Directory.Exists(mobileDbExchangeDir))
					{
						Directory.CreateDirectory(mobileDbExchangeDir);
					}

					return mobileDbExchangeDir;
				}
			}

			/// <summary>
			/// Gets or sets the mobile db export dir.
			/// </summary>
			/// <value>The mobile db export dir.</value>
			public string MobileDbExportDir
			{
				get { return this.GetString(this.mobileDbExportDirKey, this.MobileDbExchangeDir); }
				set { this.SetString(this.mobileDbExportDirKey, value); }
			}

			/// <summary>
			/// Gets or sets the recent exchange dirs.
			/// </summary>
			/// <value>The recent exchange dirs.</value>
			public string[] RecentExchangeDirs
			{
				get
				{
					string value = this.GetString(this.recentExchangeDirsKey, string.Empty);
					if (string.IsNullOrEmpty(value))
					{
						return new string[] { this.MobileDbExchangeDir };
					}

					return value.Split('|');
				}

				set
				{
					if (value != null)
					{
						this.SetStringArray(this.recentExchangeDirsKey, value);
					}
				}
			}

			/// <summary>
			/// Gets or sets the last export dir.
			/// </summary>
			/// <value>The last export dir.</value>
			public string LastExportDir
			{
				get { return this.GetString(this.lastExportDirKey, string.Empty); }
				set { this.SetString(this.lastExportDirKey, value); }
			}

			/// <summary>
			/// Gets or sets the exchange history.
			/// </summary>
			/// <value>The exchange history.</value>
			public string[] ExchangeHistory
			{
				get
				{
					string value = this.GetString(StringTable.Get(4468), string.Empty);
					return value.Split(new string[] { StringTable.Get(4505) }, StringSplitOptions.RemoveEmptyEntries);
				}

				set
				{
					if (value != null)
					{
						this.SetStringArray(StringTable.Get(4468), value);
					}
				}
			}

			/// <summary>
			/// Gets or sets the import history.
			/// </summary>
			/// <value>The import history.</value>
			public string[] ImportHistory
			{
				get
				{
					string value = this.GetString(this.importHistoryKey, string.Empty);
					return value.Split(new string[] { StringTable.Get(4505) }, StringSplitOptions.RemoveEmptyEntries);
				}

				set
				{
					if (value != null)
					{
						this.SetStringArray(this.importHistoryKey, value);
					}
				}
			}

			/// <summary>
			/// Gets or sets the export history.
			/// </summary>
			/// <value>The export history.</value>
			public string[] ExportHistory
			{
				get
				{
					string value = this.GetString(this.exportHistoryKey, string.Empty);
					return value.Split(new string[] { StringTable.Get(4505) }, StringSplitOptions.RemoveEmptyEntries);
				}

				set
				{
					if (value != null)
					{
						this.SetStringArray(this.exportHistoryKey, value);
					}
				}
			}

			/// <summary>
			/// Gets or sets the root exchange dirs.
			/// </summary>
			/// <value>The root exchange dirs.</value>
			public string[] RootExchangeDirs
			{
				get
				{
					string value = this.GetString(this.rootExchangeDirsKey, string.Empty);
					if (string.IsNullOrEmpty(value))
					{
						return new string[] { this.RootExchangeDir };
					}

					return value.Split(new string[] { StringTable.Get(4505) }, StringSplitOptions.RemoveEmptyEntries);
				}

				set
				{
					if (value != null)
					{
						this.SetStringArray(this.rootExchangeDirsKey, value);
					}
				}
			}

			/// <summary>
			/// Gets the default exchange dir.
			/// </summary>
			/// <value>The default exchange dir.</value>
			public string DefaultExchangeDir
			{
				get { return this.defaultExchangeDir; }
			}

			/// <summary>
			/// Gets the exchange dir under the profile folder.
			/// </summary>
			/// <value>The profile exchange dir.</value>
			public string ProfileExchangeDir
			{
				get { return Path.Combine(GMK.ProfileFolder, StringTable.Get(4508)); }
			}

			/// <summary>
			/// Gets the help URL.
			/// </summary>
			/// <value>The help URL.</value>
			public string HelpUrl
			{
				get { return StringTable.Get(4521); }
			}

			/// <summary>
			/// Gets the feedback URL.
			/// </summary>
			/// <value>The feedback URL.</value>
			public string FeedbackUrl
			{
				get { return StringTable.Get(4665); }
			}

            /// <summary>
            /// Gets a value indicating whether [ignore MVL at export].
            /// </summary>
            /// <value><c>true</c> if [ignore MVL at export]; otherwise, <c>false</c>.</value>
			public bool IgnoreMVLAtExport
			{
                get { return this.GetBool(this.ignoreMvlAtExportKey, false); }
			}
			#endregion

			#region Methods

			/// <summary>
			/// Stores the values joined by '|'.
			/// </summary>
			/// <param name="name">The key name.</param>
			/// <param name="values">The values.</param>
			private void SetStringArray(string name, string[] values)
			{
				this.SetString(name, string.Join("|", values));
			}
			#endregion
		}
		#endregion

		#region Nested type: PathConfiguration
		/// <summary>
		/// Path configuration
		/// </summary>
		public class FMK : XLK
		{
			/// <summary>
			/// ExportFolders
			/// </summary>
			private enum ExportFolders
			{
				/// <summary>
				/// My Pictures
				/// </summary>
				Pictures = 14,
			}

			#region Variables

			/// <summary>
			/// export cache configuration.
			/// </summary>
			private readonly string expCacheDir;

			/// <summary>
			/// My Cache save path
			/// </summary>
			private readonly string private_MyCache;

			/// <summary>
			/// export apk save dir
			/// </summary>
			private readonly string expApkDir;

			/// <summary>
			/// My pictures save path
			/// </summary>
			private readonly string private_MyPictures;

			/// <summary>
			/// My videos save path
			/// </summary>
			private readonly string private_MyVideos;

			/// <summary>
			/// My music save path
			/// </summary>
			private readonly string private_MyMusic;

			/// <summary>
			/// My App save path
			/// </summary>
			private readonly string private_MyApp;

			/// <summary>
			/// MyFile save path
			/// </summary>
			private readonly string private_MyFile;

			/// <summary>
			/// Export image save path
			/// </summary>
			private const string EXP_IMAGE_DIR_CONFIG = "ExportImagePath";

			/// <summary>
			/// Export video save path
			/// </summary>
			private const string EXP_VIDEO_DIR_CONFIG = "ExportVideoPath";

			/// <summary>
			/// Export audio save path
			/// </summary>
			private const string EXP_AUDIO_DIR_CONFIG = "ExportAudioPath";

			/// <summary>
			/// Export app save path
			/// </summary>
			private const string EXP_APP_DIR_CONFIG = "ExportAppPath";

			/// <summary>
			/// Export file save path
			/// </summary>
			private const string EXP_FILE_DIR_CONFIG = "ExportFilePath";
			#endregion

			#region Constructor
			/// <summary>
			/// Initializes a new instance of the <see cref="FMK"/> class.
			/// </summary>
			public FMK(GMK owner)
				: base(owner, "PathConfiguration")
			{
				this.expCacheDir = Path.Combine(owner.CurrentDir, StringTable.Get(5662));

				this.private_MyCache = Path.Combine(owner.CurrentDir, "Exchange");
				this.expApkDir = Path.Combine(owner.CurrentDir, "ExportApkPath");
				this.private_MyPictures = Path.Combine(owner.CurrentDir, "Pictures");
				this.private_MyVideos = Path.Combine(owner.CurrentDir, "Videos");
				this.private_MyMusic = Path.Combine(owner.CurrentDir, "Musics");
				this.private_MyApp = Path.Combine(owner.CurrentDir, "Apps");
				this.private_MyFile = Path.Combine(owner.CurrentDir, "Files");
			}
			#endregion

			#region Methods

			/// <summary>
			/// Gets the default video export folder.
			/// </summary>
			/// <returns>The export folder.</returns>
			protected string CustomExportFolder()
			{
				if (
					OperatingSystemInfo.IsMacOSX)
				{
					string users = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Videos");
					return users;
				}

				return Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
			}

			/// <summary>
			/// Builds the file name. The output name will be like
			/// <para>
			///  path + "1.img_0601cf5.img"
			/// </para>
			/// </summary>
			/// <param name="path"> The base path.</param>
			/// <param name="body"> The name body. </param>
			/// <returns>The new file Name based on body name</returns>
			public string BaseImageFile(string path, string body)
			{
				if (!string.IsNullOrEmpty(body))
				{
					string name = Path.GetFileNameWithoutExtension(body);

					name = name.Substring(0, Math.Min(name.Length, 140));
					string ext = Path.GetExtension(body);
                    return Path.Combine(path, string.Format("{0}_{1}{2}", name, ((uint)body.GetHashCode()).ToString(), ext));
				}

				return path;
			}

			/// <summary>
			/// Builds the file name.
			/// </summary>
			/// <param name="path">The base path.</param>
			/// <param name="body">The body.</param>
			/// <param name="sender">The sender whose hash code is mixed in.</param>
			/// <returns>
			/// string
			/// </returns>
			public string BaseImageFile(string path, string body, object sender)
			{
				if (!string.IsNullOrEmpty(body))
				{
					string name = Path.GetFileNameWithoutExtension(body);

					name = name.Substring(0, Math.Min(name.Length, 140));
					string ext = Path.GetExtension(body);
                    uint mixHashcode = (uint)body.GetHashCode();
					if (sender != null)
					{
						mixHashcode = (uint)(mixHashcode ^ sender.GetHashCode());
					}

					return Path.Combine(path, string.Format("{0}_{1}{2}", name, mixHashcode.ToString(), ext));
				}

				return string.Empty;
			}

			/// <summary>
			/// Builds the file name with specified body name, and automatically creates the folder.
			/// </summary>
			/// <param name="path">The path.</param>
			/// <param name="body">The body.</param>
			/// <param name="createSubSonicly">Not used.</param>
			/// <returns>The new full path.</returns>
			public string BuildFilePath(string path, string body, bool createSubSonicly)
			{
				DirectoryInfo pathDir = new DirectoryInfo(path);

				if (!pathDir.Exists)
				{
					pathDir.Create();
				}

				return this.BaseImageFile(path, body);
			}

			/// <summary>
			/// Builds the dir with specified child name, and automatically creates it.
			/// </summary>
			/// <param name="parentFolder">The parent folder.</param>
			/// <param name="childFolder">The child folder.</param>
			/// <param name="createPathIfNotExisting">Not used.</param>
			/// <returns>The new full path.</returns>
			public string BuildDirectory(string parentFolder, string childFolder, bool createPathIfNotExisting)
			{
				if (!string.IsNullOrEmpty(childFolder))
				{
					string body = childFolder.Trim(Path.GetInvalidFileNameChars());

					if (!string.IsNullOrEmpty(body))
					{
						parentFolder = Path.Combine(parentFolder, body);
					}
				}

				DirectoryInfo pathDir = new DirectoryInfo(parentFolder);

				if (!pathDir.Exists)
				{
					pathDir.Create();
				}

				return parentFolder;
			}

			/// <summary>
			/// Make a new file name in the specified path with specified sub folder.
			/// </summary>
			/// <param name="path">The path.</param>
			/// <param name="subFolder">Task's folder.</param>
			/// <param name="plan">The base plan.</param>
			/// <param name="createIfNotExist">Not used.</param>
			/// <returns>The new full path.</returns>
			public string BuildSubFolderFilePath(string path, string subFolder, string plan, bool createIfNotExist)
			{
				if (!string.IsNullOrEmpty(plan))
				{
					if (!string.IsNullOrEmpty(subFolder))
					{
						string body = subFolder.Trim(Path.GetInvalidFileNameChars());

						if (!string.IsNullOrEmpty(body))
						{
							path = Path.Combine(path, body);
						}
					}

					DirectoryInfo pathDir = new DirectoryInfo(path);

					if (!pathDir.Exists)
					{
						pathDir.Create();
					}

					return this.BaseImageFile(path, plan);
				}

				return string.Empty;
			}

			/// <summary>
			/// Make a new file name in the specified path with specified sub folder.
			/// </summary>
			/// <param name="path">The path.</param>
			/// <param name="subFolder">sub folder.</param>
			/// <param name="plan">The base plan.</param>
			/// <param name="sender">The sender.</param>
			/// <param name="createIfNotExist">Not used.</param>
			/// <returns>The new full path.</returns>
			public string BuildSubFolderFilePath(string path, string subFolder, string plan, object sender, bool createIfNotExist)
			{
				if (!string.IsNullOrEmpty(plan))
				{
					if (!string.IsNullOrEmpty(subFolder))
					{
						string body = subFolder.Trim(Path.GetInvalidFileNameChars());

						if (!string.IsNullOrEmpty(body))
						{
							path = Path.Combine(path, body);
						}
					}

					DirectoryInfo pathDir = new DirectoryInfo(path);

					if (!pathDir.Exists)
					{
						pathDir.Create();
					}

					return this.BaseImageFile(path, plan, sender);
				}

				return string.Empty;
			}
			#endregion

			#region Properties

			/// <summary>
			/// Gets the export cache path.
			/// </summary>
			/// <value>The export cache path.</value>
			public string CacheFolder
			{
				get
				{
					return this.expCacheDir;
				}
			}

			/// <summary>
			/// Gets the exchange cache path.
			/// </summary>
			/// <value>The exchange cache path.</value>
			public string CacheExchangeFolder
			{
				get { return this.private_MyCache; }
			}

			/// <summary>
			/// Gets the audio save path.
			/// </summary>
			/// <value>The audio save path.</value>
			public string AudioSaveFolder
			{
				get { return this.private_MyMusic; }
			}

			/// <summary>
			/// Accept app sharing path target.
			/// </summary>
			/// <value>The accept app sharing path.</value>
			public string AcceptAppExchangePath
			{
				get { return this.private_MyApp; }
			}

			/// <summary>
			/// Gets the specific file sharing path.
			/// </summary>
			/// <value>The default file sharing path.</value>
			public string DefaultFileExchangePath
			{
                get { return this.GetString("DefaultExchangePath", private_MyMusic); }
                set { this.SetString("DefaultExchangePath", value); }
			}

			/// <summary>
			/// Accept file sharing path target.
			/// </summary>
			/// <value>The accept file sharing path.</value>
			public string AcceptFileExchangePath
			{
				get { return this.private_MyFile; }
			}

			/// <summary>
			/// Gets the export apk path.
			/// </summary>
			/// <value>The export apk path.</value>
			public string ApkFolder
			{
				get
				{
					return this.expApkDir;
				}
			}

			/// <summary>
			/// Accept image sharing path target.
			/// </summary>
			/// <value>The accept image sharing path.</value>
			public string AcceptImageExchangePath
			{
				get { return this.private_MyPictures; }
			}

			/// <summary>
			/// Gets the video save path.
			/// </summary>
			/// <value>The video save path.</value>
			public string VideoSaveFolder
			{
				get { return this.private_MyVideos; }
			}

			/// <summary>
			/// Exports the image directory.
			/// </summary>
			/// <value>The exported image directory.</value>
			public string ExportImageDirectory
			{
				get
				{
					return this.Owner.GetString(this.CategoryName, EXP_IMAGE_DIR_CONFIG, Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures));
				}

				set
				{
					this.Owner.SetValue(this.CategoryName, EXP_IMAGE_DIR_CONFIG, value);
				}
			}

			/// <summary>
			/// Exports the video directory.
			/// </summary>
			/// <value>The exported video directory.</value>
			public string ExportVideoDirectory
			{
				get
				{
					return this.Owner.GetString(this.CategoryName, EXP_VIDEO_DIR_CONFIG, IPK.I(IPK.HPK.MB));
				}

				set
				{
					this.Owner.SetValue(this.CategoryName, EXP_VIDEO_DIR_CONFIG, value);
				}
			}

			/// <summary>
			/// Exports the music directory.
			/// </summary>
			/// <value>The exported music directory.</value>
			public string ExportMusicDirectory
			{
				get
				{
					return this.Owner.GetString(this.CategoryName, EXP_AUDIO_DIR_CONFIG, IPK.I(IPK.HPK.KB));
				}

				set
				{
					this.Owner.SetValue(this.CategoryName, EXP_AUDIO_DIR_CONFIG, value);
				}
			}

			/// <summary>
			/// Exports the app directory.
			/// </summary>
			/// <value>The exported app directory.</value>
			public string ExportAppDirectory
			{
				get
				{
					return this.Owner.GetString(this.CategoryName, EXP_APP_DIR_CONFIG, IPK.I(IPK.HPK.CB));
				}

				set
				{
					this.Owner.SetValue(this.CategoryName, EXP_APP_DIR_CONFIG, value);
				}
			}

			/// <summary>
			/// Gets the file exported directory.
			/// </summary>
			/// <value>The file exported directory.</value>
			public string ExportFileDirectory
			{
				get
				{
					return this.Owner.GetString(this.CategoryName, EXP_FILE_DIR_CONFIG, IPK.I(IPK.HPK.CB));
				}

				set
				{
					this.Owner.SetValue(this.CategoryName, EXP_FILE_DIR_CONFIG, value);
				}
			}

			/// <summary>
			/// Gets the export directory of the specified media type.
			/// </summary>
			/// <param name="type">The media type.</param>
			/// <returns>The export directory.</returns>
			public string GetExportDirectory(MediaType type)
			{
				switch (type)
				{
					case MediaType.Pictures:
						return this.ExportImageDirectory;

					case MediaType.Video:
						return this.ExportVideoDirectory;

					case MediaType.Audio:
						return this.ExportMusicDirectory;

					case MediaType.Apk:
						return this.ExportAppDirectory;

					case MediaType.File:
						return this.ExportFileDirectory;

					default:
						return IPK.I(IPK.HPK.CB);
				}
			}

			/// <summary>
			/// Sets the export directory of the specified media type.
			/// </summary>
			/// <param name="type">The media type.</param>
			/// <param name="directory">The export directory.</param>
			public void SetExportDirectory(MediaType type, string directory)
			{
				switch (type)
				{
					case MediaType.Pictures:
						this.ExportImageDirectory = directory;
						break;

					case MediaType.Video:
						this.ExportVideoDirectory = directory;
						break;

					case MediaType.Audio:
						this.ExportMusicDirectory = directory;
						break;

					case MediaType.Apk:
						this.ExportAppDirectory = directory;
						break;

					case MediaType.File:
						this.ExportFileDirectory = directory;
						break;
				}
			}

			/// <summary>
			/// Gets or sets the media path of the specified type.
			/// </summary>
			[IndexerName("MediaPath")]
			public string this[MediaType type]
			{
				get
				{
					string mediaPath = this.GetString(string.Format("PathConfiguration.MediaPathDictionary{0}", type.ToString()), string.Empty);

					if (CVK.ada(mediaPath))
					{
						switch (type)
						{
							case MediaType.Pictures:
								mediaPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
								break;

							case MediaType.Audio:
								mediaPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
								break;

							case MediaType.Video:
							case MediaType.Movie:
								mediaPath = this.CustomExportFolder();
								break;

							default:
								mediaPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
								break;
						}
					}

					return mediaPath;
				}

				set
				{
					this.SetString(string.Format("PathConfiguration.MediaPathDictionary{0}", type.ToString()), value);
				}
			}
			#endregion
		}
		#endregion
	}
}
