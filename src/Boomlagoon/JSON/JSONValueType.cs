using System;


namespace Boomlagoon.JSON
{
	/// <summary>
	/// Specifies the type of a JSON value.
	/// </summary>
	public enum JSONValueType
	{
		/// <summary>
		/// The kind of a parsed JSON value, one member per JSON type.
		/// </summary>
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null
	}
}
