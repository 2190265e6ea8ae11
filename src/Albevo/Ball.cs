/*
 * Declares two option sets: a color style and a rotation direction.
 */
using UnityEngine;
using Albevo.Data;

namespace Albevo
{
	public enum ColorStyle
	{
		Normal,
		Special,
		LastColor
	}

	public enum RevolveStyle
	{
		Clockwise,
		Anticlockwise,
		Opposite,
		Nothing
	}

}
