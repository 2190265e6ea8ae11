using UnityEngine;
using Albevo.Data;

namespace Albevo
{
	public enum ColorStyle
	{
		Normal,
		Special,
		LastColor}

	// The stray semicolon after the enum is allowed by C# and has no effect.
	;

	public enum RevolveStyle
	{
		Clockwise,
		Anticlockwise,
		Opposite,
		Nothing
	}

}
