using System.Collections.Generic;

namespace PlistCS
{
	/// <summary>
	/// Specifies the type of the Property List
	/// </summary>
	public enum plistType
	{
		/// <summary>
		/// Automatically determine the type
		/// </summary>
		Auto,
		/// <summary>
		/// Binary Property List
		/// </summary>
		Binary,
		/// <summary>
		/// XML Property List
		/// </summary>
		Xml
	}
}
