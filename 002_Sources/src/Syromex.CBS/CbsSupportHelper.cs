/*
 * Sends email in the background using SMTP account settings that are downloaded once as XML and
 * then cached in a static field. SendMail wraps SendMailWorker in an AsyncTask, and the worker
 * loads the settings through GetWSMailInfo on first use, sets the sender and sends. GetWSMailInfo
 * checks the download's size and structure, reads five child elements of the root, and decodes
 * each value with AutoCode. If any step fails, it uses the built-in encoded values and port 25
 * instead. AutoCode can reverse a base64 form first, then XORs each character with the key,
 * repeating the key along the text.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

using System.Xml;
using System.Drawing.Text;

using System.Data.SQLite;

using ZALRELIN.Common;
using ZALRELIN.Device;
using EmailInfo = ZALRELIN.Common.Email;

namespace Syromex.CBS
{
	///<remarks>
	///CBS支持者在线支持的共有方法类库
	///</remarks>
	public static class CbsSupportHelper
	{
		/// <summary>
		/// Filled on the first send and reused by every later send in the process; nothing here
		/// resets it.
		/// </summary>
		static CbsSupportHelper.WSMailInfo mailInfo = null;
		/// <summary>
		/// Returns the started task at once; the actual send happens in SendMailWorker.
		/// </summary>
		public static IAsyncTask SendMail(EmailInfo mail, SendMailOptions options, SyncCompletedHandler completed, object userState)
		{
			return AsyncTask.NewTask<EmailInfo, SendMailOptions>("SendMail", SendMailWorker, mail, options, completed, userState).Start(ExpectTaskState.Start);
		}
		static Boolean SendMailWorker(AsyncTask task, EmailInfo mail, SendMailOptions options)
		{
			if (mailInfo == null)
			{
				mailInfo = CbsSupportHelper.GetWSMailInfo();
			}
			// The sender is always set to the account user name, so a From value set by the caller
			// is replaced.
			mail.From = mailInfo.UserName;
			return task.ExecuteTask(mail.Send(mailInfo.HostName, mailInfo.HostPort, mailInfo.UserName, mailInfo.Password, options, null, null));
		}
		/// <summary>
		/// The environment variable, when set, overrides the built-in endpoint.
		/// </summary>
		private static readonly string smtpInfoUrl = Environment.GetEnvironmentVariable("SYROMEX_SMTP_INFO_URL") ?? "https://support.vendor.example/interface.php?m=smtpinfo";
		private static readonly string key = "KEY_PLACEHOLDER";
		/// <summary>
		/// Built-in encoded defaults, turned into usable text only by AutoCode with decode set to
		/// true.
		/// </summary>
		private static readonly string chostName = "DBwSARcXEhdAGBgLFgQaABoEFgtBFAof";
		private static readonly string chostPort = "V0c";
		private static readonly string caddress = "CBMIBBYAJQ0AHB4BFxYbXQUKCgoKBRYaABoWXAYLAw";
		private static readonly string cuserName = "CBMIBBYAJQ0AHB4BFxYbXQUKCgoKBRYaABoWXAYLAw";
		private static readonly string cpassword = "EgEMCRoeVFZd";
		public class WSMailInfo
		{
			private string _s1104HostName;
			public string HostName
			{
				get { return _s1104HostName; }
				set { _s1104HostName = value; }
			}
			public int HostPort;
			private string _s1104UserName;
			public string UserName
			{
				get { return _s1104UserName; }
				set { _s1104UserName = value; }
			}
			private string _s1104Password;
			public string Password
			{
				get { return _s1104Password; }
				set { _s1104Password = value; }
			}
			private string _s1104Address;
			public string Address
			{
				get { return _s1104Address; }
				set { _s1104Address = value; }
			}
		}
		public static CbsSupportHelper.WSMailInfo GetWSMailInfo()
		{
			CbsSupportHelper.WSMailInfo info = new WSMailInfo();
			try
			{
				using (WebClient client = new WebClient())
				{
					byte[] data = client.DownloadData(smtpInfoUrl);

					// Check if data is null or empty
					if (data == null || data.Length == 0)
					{
						Syromex.Library.Tracer.TraceMessage("Get smtp info error: Downloaded data is null or empty");
						throw new InvalidOperationException("Invalid data received from server");
					}

					// Check data size to prevent memory issues with large responses
					const int maxResponseSize = 1024 * 1024; // 1 MB limit
					// Responses above 1048576 bytes are rejected before any parsing.
					if (data.Length > maxResponseSize)
					{
						Syromex.Library.Tracer.TraceMessage(string.Format("Get smtp info error: Downloaded data too large ({0} bytes)", data.Length));
						throw new InvalidOperationException("Downloaded data exceeds size limit");
					}

					XmlDocument xmlDoc = new XmlDocument();
					// Disable external entity resolution to prevent XXE attacks
					xmlDoc.XmlResolver = null;

					using (MemoryStream ms = new MemoryStream(data))
					{
						XmlReaderSettings settings = new XmlReaderSettings();
						settings.ProhibitDtd = true; // Prohibit DTD processing to prevent XXE
						settings.XmlResolver = null; // Disable external entity resolution
						settings.IgnoreComments = true;
						settings.IgnoreProcessingInstructions = true;

						try
						{
							using (XmlReader reader = XmlReader.Create(ms, settings))
							{
								xmlDoc.Load(reader);
							}
						}
						catch (XmlException ex)
						{
							Loger.Error("Get smtp info error: Invalid XML format", ex.Message);
							throw new InvalidOperationException("Failed to parse XML response", ex);
						}
					}

					// Check if XML has valid root element
					if (xmlDoc.DocumentElement == null)
					{
						Syromex.Library.Tracer.TraceMessage("Get smtp info error: XML document has no root element");
						throw new InvalidOperationException("Invalid XML structure");
					}

					// Every value goes through AutoCode, so the server has to send fields in the
					// same encoded form as the built-in defaults.
					string ashostname = AutoCode(Syromex.Library.XmlUtils.GetChildText(xmlDoc.DocumentElement, "hostname", chostName), true);
					string ashostport = AutoCode(Syromex.Library.XmlUtils.GetChildText(xmlDoc.DocumentElement, "port", chostPort), true);
					string asaddress = AutoCode(Syromex.Library.XmlUtils.GetChildText(xmlDoc.DocumentElement, "address", caddress), true);
					string asusername = AutoCode(Syromex.Library.XmlUtils.GetChildText(xmlDoc.DocumentElement, "username", cuserName), true);
					string aspassword = AutoCode(Syromex.Library.XmlUtils.GetChildText(xmlDoc.DocumentElement, "password", cpassword), true);
					info.HostName = ashostname;
					// A port that is not an integer falls back to 25.
					if (!int.TryParse(ashostport, out info.HostPort))
					{
						info.HostPort = 25;
					}
					info.Address = asaddress;
					info.UserName = asusername;
					info.Password = aspassword;
				}
			}
			catch (Exception ex)
			{
				Loger.Error("Get smtp info error:", ex.Message);
				info.HostName = AutoCode(chostName, true);
				info.HostPort = 25;
				info.Address = AutoCode(caddress, true);
				info.UserName = AutoCode(cuserName, true);
				info.Password = AutoCode(cpassword, true);
			}
			return info;
		}

		/// <summary>
		/// With decode false, only the XOR step runs; XOR with the same key reverses itself.
		/// </summary>
		private static string AutoCode(string value, bool decode)
		{
			string result = string.Empty;
			if (decode)
			{
				// A '*' stands in for '+' and missing padding is restored. For example, a length
				// of 10 gives 10 % 4 = 2, so two '=' are appended to reach 12.
				value = value.Replace("*", "+");
				int ch = value.Length % 4;
				if (ch != 0)
				{
					ch = 4 - ch;
					for (int index = 0; index < ch; index++)
					{
						value += "=";
					}
				}
				byte[] bytes = Convert.FromBase64String(value);
				// Encoding.Default follows the system code page, so decoded text can differ
				// between machines.
				value = Encoding.Default.GetString(bytes);
			}
			int strLength = value.Length;
			int keyLength = key.Length;
			int pos = 0;
			ASCIIEncoding asciiEncode = new ASCIIEncoding();
			while (pos < strLength)
			{
				for (int i = 0; i < keyLength; i++)
				{
					if (pos + i >= strLength)
					{
						break;
					}
					// ASCIIEncoding turns any non-ASCII character into '?' (63) before the XOR.
					int strItem = asciiEncode.GetBytes(value.Substring(pos + i, 1))[0];
					int keyItem = asciiEncode.GetBytes(key.Substring(i, 1))[0];
					result += ((char)(strItem ^ keyItem)).ToString();
				}
				// Key characters restart at index 0 for each block. With a 4-character key, for
				// example, the character at index 6 uses key character 2.
				pos += keyLength;
			}
			return result;
		}
	}
}
