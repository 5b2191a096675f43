using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace DORLAVIO.Utilities {
	/// <summary>
	/// Utility class that represents a node in system registry
	/// </summary>
	public class RegistryNode : SyncServiceNode, IEnumerable<SyncServiceNode>, IDisposable {
		private RegistryKey node;

		/// <summary>
		/// Creates a new instance of <see cref="RegistryNode"/>.
		/// </summary>
		/// <param name="key">The registry node.</param>
		public RegistryNode(RegistryKey key) {
			this.node = key;
		}

		/// <summary>
		/// Implements <see cref="IDisposable"/>.
		/// </summary>
		public void Dispose() {
			Close();
		}

		/// <summary>
		/// Gets the value of a specified registry value.
		/// </summary>
		/// <param name="name">The registry value.</param>
		/// <param name="defaultValue">The default value if the specified registry value is not found.</param>
		/// <returns>Value of at the specified by <paramref name="name"/> or the default value if the registry value is not found</returns>
		public object GetValue(string name, object defaultValue) {
			return node.GetValue(name, defaultValue);
		}

		/// <summary>
		/// Gets a string value out of a specified registry value.
		/// </summary>
		/// <param name="name">The registry value.</param>
		/// <param name="defaultValue">The default value if the specified registry value is not found.</param>
		/// <returns>Value of at the specified by <paramref name="name"/> or the default value if the registry value is not found</returns>
		public string GetStringValue(string name, string defaultValue) {
			try {
				return Convert.ToString(node.GetValue(name, defaultValue));
			} catch (InvalidCastException) {
				return defaultValue;
			}
		}

		/// <summary>
		/// Gets a integer value out of a specified registry value.
		/// </summary>
		/// <param name="name">The registry value.</param>
		/// <param name="defaultValue">The default value if the specified registry value is not found.</param>
		/// <returns>Value of at the specified by <paramref name="name"/> or the default value if the registry value is not found</returns>
		public int GetIntValue(string name, int defaultValue) {
			try {
				return Convert.ToInt32(node.GetValue(name, defaultValue), CultureInfo.InvariantCulture);
			} catch (InvalidCastException) {
				return defaultValue;
			}
		}

		/// <summary>
		/// Writes a value to the registry.
		/// </summary>
		/// <param name="name">The value name.</param>
		/// <param name="value">The value value.</param>
		public void SetValue(string name, object value) {
			if (value != null) {
				node.SetValue(name, value);
			}
		}

		/// <summary>
		/// Writes a value to the registry.
		/// </summary>
		/// <param name="name">The value name.</param>
		/// <param name="value">The value value.</param>
		public void SetValue(string name, string value) {
			if (value != null) {
				node.SetValue(name, value);
			}
		}

		/// <summary>
		/// Writes a value to the registry.
		/// </summary>
		/// <param name="name">The value name.</param>
		/// <param name="value">The value value.</param>
		public void SetValue(string name, int value) {
			node.SetValue(name, value);
		}

		/// <summary>
		/// Deletes the specified value from this key.
		/// </summary>
		/// <param name="name">The value to delete.</param>
		public void DeleteValue(string name) {
			node.DeleteValue(name);
		}

		/// <summary>
		/// Deletes a subkey and any child subkeys recursively.
		/// </summary>
		/// <param name="keyName">The subkey to delete.</param>
		public void DeleteSubKeyTree(string keyName) {
			node.DeleteSubKeyTree(keyName);
		}

		/// <summary>
		/// Checks if a specified registry value exists.
		/// </summary>
		/// <param name="name">The registry value.</param>
		/// <returns>True if the value exists, false otherwise.</returns>
		public bool ContainsValue(string name) {
			try {
				return node.GetValueKind(name) != RegistryValueKind.Unknown;
			} catch (IOException) {
				return false;
			}
		}

		/// <summary>
		/// Checks if the registry contains a particular value.
		/// </summary>
		/// <param name="name">The value to check for.</param>
		/// <returns>True if found, false otherwise.</returns>
		public bool HasValue(string name) {
			return ContainsValue(name);
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>The value as a string, or an empty string.</returns>
		public string GetValue(string name) {
			return GetStringValue(name, string.Empty);
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public void SetStringValue(string name, string value) {
			node.SetValue(name, value);
		}

		/// <summary>
		/// Removes the value.
		/// </summary>
		/// <param name="name">The name.</param>
		public void RemoveValue(string name) {
			node.DeleteValue(name);
		}

		/// <summary>
		/// Gets a specified subkey.
		/// </summary>
		/// <param name="name">The subkey to get.</param>
		/// <returns>The desired subkey.</returns>
		public SyncServiceNode GetSubNode(string name) {
			RegistryKey key = node.OpenSubKey(name, false);

			if (key != null) {
				return new RegistryNode(key);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Creates a new subkey.
		/// </summary>
		/// <param name="name">The name of the subkey to create.</param>
		/// <returns>The subkey.</returns>
		public SyncServiceNode CreateSubNode(string name) {
			RegistryKey key = node.CreateSubKey(name);

			if (key != null) {
				return new RegistryNode(key);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Closes the node.
		/// </summary>
		public void Close() {
			node.Close();
		}

		/// <summary>
		/// Gets the full name of the key.
		/// </summary>
		/// <value>The full name.</value>
		public string FullName {
			get { return node.Name; }
		}

		/// <summary>
		/// Gets the value of this node.
		/// </summary>
		/// <value>The value.</value>
		public string Value {
			get { return Convert.ToString(node.GetValue(string.Empty)); }
		}

		/// <summary>
		/// Gets a collection of the names of all the subnodes in this node.
		/// </summary>
		/// <returns>Collection of subnode names</returns>
		public ICollection<string> GetSubNames() {
			return node.GetSubKeyNames();
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		IEnumerator IEnumerable.GetEnumerator() {
			return new SubNodeEnumerator(this);
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<SyncServiceNode> GetEnumerator() {
			return new SubNodeEnumerator(this);
		}

		/// <summary>
		/// Gets an enumerable of the subnodes around this object.
		/// </summary>
		public IEnumerable<SyncServiceNode> SubNodes {
			get { return this; }
		}

		/// <summary>
		/// Iterator for subnodes in a <see cref="RegistryNode"/>.
		/// </summary>
		private struct SubNodeEnumerator : IEnumerator<SyncServiceNode> {
			/// <summary>
			/// The node whose subnodes are enumerated.
			/// </summary>
			private RegistryNode parentNode;
			/// <summary>
			/// Enumerator of the subnode names.
			/// </summary>
			private IEnumerator currentEnumerator;
			/// <summary>
			/// Current node.
			/// </summary>
			private SyncServiceNode currentNode;

			/// <summary>
			/// Creates an enumerator over the subnodes of a node.
			/// </summary>
			/// <param name="node">The parent node.</param>
			internal SubNodeEnumerator(RegistryNode node) {
				this.parentNode = node;
				currentNode = null;
				currentEnumerator = node.GetSubNames().GetEnumerator();
			}

			/// <summary>
			/// Dispose the current <see cref="SyncServiceNode"/> on this enumeration.
			/// </summary>
			public void Dispose() {
				Cleanup();
			}

			/// <summary>
			/// Cleanup instance and release all resources.
			/// </summary>
			private void Cleanup() {
				IDisposable dObject = currentNode;

				if (dObject != null) {
					currentNode = null;
					dObject.Dispose();
				}
			}

			/// <summary>
			/// Advance to the next <see cref="SyncServiceNode"/> if possible.
			/// </summary>
			/// <returns>True if there is a next node.</returns>
			public bool MoveNext() {
				return currentEnumerator.MoveNext();
			}

			/// <summary>
			/// Returns the current <see cref="SyncServiceNode"/> if any
			/// </summary>
			public SyncServiceNode Current {
				get {
					Cleanup();
					return currentNode = parentNode.GetSubNode(Convert.ToString(currentEnumerator.Current));
				}
			}

			/// <summary>
			/// Returns the current <see cref="SyncServiceNode"/> if any
			/// </summary>
			object IEnumerator.Current {
				get { return Current; }
			}

			/// <summary>
			/// Reset the current <see cref="SyncServiceNode"/> to the first <see cref="SyncServiceNode"/>.
			/// </summary>
			public void Reset() {
				currentEnumerator.Reset();
			}
		}
	}
}
