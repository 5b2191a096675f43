using System;
using System.Data.SQLite;

namespace Syromex.Library
{
	// ---------------------------------------------------------------------------
	//  Description:    Helper functions for handling sqlite
	//
	public static class RFSSQLite
	{
		public static void RegisterFunction(Type type)
		{
			try
			{
				SQLiteFunction.RegisterFunction(type);
			}
			catch (Exception)
			{
			}
		}
	} // class RFSSQLite
} // namespace Syromex.Library
