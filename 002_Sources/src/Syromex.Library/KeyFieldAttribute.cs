using System;

namespace Syromex.Library
{
	/// <summary>
	/// A simple attribute class designed to mark public instance properties and fields of a class as keys.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class KeyFieldAttribute : Attribute
	{
		private bool isKey;

		/// <summary>
		/// Initializes a new instance of the <see cref="KeyFieldAttribute"/> class. The property or field to which it is attached is regarded as key by default.
		/// </summary>
		public KeyFieldAttribute()
		{
			this.isKey = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="KeyFieldAttribute"/> class.
		/// </summary>
		/// <param name="isKey">if set to <c>true</c> the property or field is indicated as key.</param>
		public KeyFieldAttribute(bool isKey)
		{
			this.isKey = isKey;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the property or field is regarded as key or not.
		/// </summary>
		/// <value><c>true</c> if is key; otherwise, <c>false</c>.</value>
		public bool Key
		{
			get { return this.isKey; }
			set { this.isKey = value; }
		}
	}
}
