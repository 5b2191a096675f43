using System;

namespace DORLAVIO.Utilities {
	/// <summary>
	/// A node of a settings store, such as <see cref="RegistryNode"/>.
	/// </summary>
	public interface SyncServiceNode : IDisposable {
	}
}
