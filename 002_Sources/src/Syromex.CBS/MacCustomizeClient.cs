/*
 * Reads customization values for a Mac app bundle. The constructor picks one source: the
 * InfoPlist.strings file for the current culture's two-letter language if it exists, otherwise
 * Info.plist beside the app path. GetStringInfo reads from that source, StringInfo retries with a
 * "URL" suffix, and BoolInfo parses the result. The properties query fixed keys.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using DORLAVIO.Ctrls;
using ZALRELIN.Configuration;
using ZALRELIN.Serialization;

namespace Syromex.CBS
{
	internal class MacCustomizeClient
	{
		readonly IniConfig infoplist;
		readonly NSDictionary infodict;
		public MacCustomizeClient()
		{
			string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			string infofile = PathUtils.Combine(BaseConfig.AppResourcesPath, language + ".lproj", "InfoPlist.strings");
			if (File.Exists(infofile))
			{
				this.infoplist = new IniConfig(infofile);
				this.infoplist.Withpadding = true;
				this.infoplist.Quoted = true;
				this.infoplist.SemicolonEnd = true;
			}
			else
			{
				// If neither file exists, both fields stay null and every lookup returns an empty
				// string.
				infofile = PathUtils.Combine(Path.GetDirectoryName(BaseConfig.AppPath), "Info.plist");
				if (File.Exists(infofile))
				{
					infodict = NSDictionary.FromFile(infofile);
				}
			}
		}

		private string GetStringInfo(string itemName)
		{
			// "OrderPage" is an alias for "BuyURL".
			if (string.Equals(itemName, "OrderPage", StringComparison.OrdinalIgnoreCase)) itemName = "BuyURL";
			if (infoplist != null)
			{
				string value = infoplist.ReadValue(string.Empty, itemName, string.Empty);
				// Only the strings-file source decodes values. A BuyURL that does not start with
				// "http" is treated as encoded.
				if (!string.IsNullOrEmpty(value) && string.Equals(itemName, "BuyURL", StringComparison.OrdinalIgnoreCase) && !value.StartsWith("http", StringComparison.OrdinalIgnoreCase))
				{
					// Decrypt the value here using base64 decoding and XOR encryption
					value = DecryptString(value);
				}
				return value;
			}
			else if (infodict != null)
			{
				return infodict.TryGetString(itemName, string.Empty);
			}
			else return string.Empty;
		}

		public string StringInfo(string itemName)
		{
			string value = GetStringInfo(itemName);
			// For example, an empty "Order" is retried as "OrderURL". Names that already end in
			// "URL" are not retried.
			if (string.IsNullOrEmpty(value) && !itemName.EndsWith("URL", StringComparison.OrdinalIgnoreCase))
			{
				value = GetStringInfo(itemName + "URL");
			}
			return value;
		}
		public bool BoolInfo(string itemName, bool defaultValue)
		{
			bool value = defaultValue;
			string str = StringInfo(itemName);
			if (!string.IsNullOrEmpty(str))
			{
				int num;
				// "0" gives false and any other integer gives true. Other text goes to
				// bool.TryParse, which writes false on failure, so unparsable text yields false
				// rather than defaultValue.
				if (int.TryParse(str, out num))
				{
					value = (num != 0);
				}
				else
				{
					bool.TryParse(str, out value);
				}
			}
			return value;
		}

		public bool BoolInfo(string itemName)
		{
			return BoolInfo(itemName, false);
		}

		public string CBSJumpType { get { return StringInfo("CBSJumpType"); } }
		public string PID { get { return StringInfo("PID"); } }
		public bool EnabelAD { get { return BoolInfo("EnabelAD"); } }
		public bool EnableUpdate { get { return BoolInfo("EnableUpdate"); } }
		public bool TipsEnable { get { return BoolInfo("TipsEnable"); } }
		public bool EnableProductSuit { get { return BoolInfo("EnableProductSuit"); } }

		private string DecryptString(string value)
		{
			byte[] barr = Convert.FromBase64String(value);

			for (int i = 0; i < barr.Length; i++)
			{
				// Worked example: byte 0x10 becomes 17, then 17 ^ 22 = 7, then ~7 truncated to a
				// byte is 0xF8. Invalid base64 input throws FormatException, which is not caught
				// here.
				barr[i] = (byte)(~((barr[i] + 1) ^ 22));
			}
			return Encoding.UTF8.GetString(barr);
		}
	}
}
