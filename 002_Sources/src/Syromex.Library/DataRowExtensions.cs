using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.SQLite;
using Syromex.COM;

namespace Syromex.Library
{
	// ---------------------------------------------------------------------------
	//  Description:    Helper methods for working with System.Data.DataRow
	//
	public static class DataRowExtensions
	{
		public static byte[] GetBytes(DataRow row, string column)
		{
			byte[] result = null;
			object value = row[column];
			if (value is byte[])
			{
				result = (byte[])value;
			}
			return result;
		}

		public static int GetInt32(DataRow row, string column)
		{
			int result = 0;
			object value = row[column];
			if (!(value is DBNull))
			{
				try
				{
					result = Convert.ToInt32(value);
				}
				catch (Exception ex)
				{
					Tracer.TraceError(string.Format(StringTable.Get(935), column, value.ToString()), ex);
					result = int.MinValue;
				}
			}
			else
			{
				result = int.MinValue;
			}
			return result;
		}

		public static long GetInt64(DataRow row, string column)
		{
			long result = 0L;
			object value = row[column];
			if (!(value is DBNull))
			{
				try
				{
					result = Convert.ToInt64(value);
				}
				catch (Exception ex)
				{
					Tracer.TraceError(string.Format(StringTable.Get(1010), column, value.ToString()), ex);
					result = long.MinValue;
				}
			}
			else
			{
				result = long.MinValue;
			}
			return result;
		}

		public static bool GetBoolean(DataRow row, string column)
		{
			bool result = false;
			object value = row[column];
			if (!(value is DBNull))
			{
				try
				{
					result = Convert.ToBoolean(value);
				}
				catch (Exception ex)
				{
					Tracer.TraceError(string.Format(StringTable.Get(1087), column, value.ToString()), ex);
					result = false;
				}
			}
			return result;
		}

		public static string GetString(DataRow row, string column, string defaultValue)
		{
			string result = defaultValue;
			object value = row[column];
			if (!(value is DBNull))
			{
				try
				{
					result = Convert.ToString(value);
				}
				catch (Exception ex)
				{
					Tracer.TraceError(string.Format(StringTable.Get(1170), column, value.ToString()), ex);
					result = defaultValue;
				}
			}
			return result;
		}

		public static string GetString(DataRow row, string column)
		{
			return GetString(row, column, string.Empty);
		}
	} // class DataRowExtensions
} // namespace Syromex.Library
