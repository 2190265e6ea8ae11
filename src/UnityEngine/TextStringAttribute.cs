using System;

namespace UnityEngine
{
	/// <summary>
	/// Specifies that a text field should be showned as multi-line
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public class TextStringAttribute : PropertyAttribute
	{
		/// <summary>
		/// A marker only, carrying no data.
		/// </summary>
		public TextStringAttribute()
		{
		}
	}
}
