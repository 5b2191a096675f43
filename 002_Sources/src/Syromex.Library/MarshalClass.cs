using System;
using Syromex.COM;

namespace Syromex.Library
{
	// ---------------------------------------------------------------------------
	//  Description:    Basic class of working objects
	//
	public class MarshalClass : IDisposable, IComObjectAlive, IWorkingObject
	{
		public MarshalClass()
		{
		}

		~MarshalClass()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public int IsAlive()
		{
			return 0;
		}
	} // class MarshalClass
} // namespace Syromex.Library
