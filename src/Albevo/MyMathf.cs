/*
 * Converts integers to Roman numerals one decimal digit at a time, and maps a fixed set of Roman
 * strings back to their values. ToRomanNumerals takes the digits from lowest to highest and passes
 * each one, with the one, five and ten letters for its place, to CombineRomanDigit. It prepends
 * each returned piece, so the highest place ends up first. GetRomanValue is a lookup table, not a
 * parser.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Albevo
{
	public class MyMathf
	{
		private static Dictionary<string, int> aw;

		public MyMathf()
		{
		}

		/// <summary>
		/// Valid input is 1 to 3999. Anything outside that range returns "O".
		/// Example: 1994 gives "MCMXCIV".
		/// </summary>
		public static string ToRomanNumerals(int num)
		{
			if (num <= 0 || num >= 4000)
			{
				return "O";
			}
			// The two trailing empty strings keep letters[i + 2] in range on the thousands pass.
			// Thousands never exceed 3, so that slot is never read.
			string[] letters = new string[] { "I", "V", "X", "L", "C", "D", "M", string.Empty, string.Empty };
			StringBuilder stringBuilder = new StringBuilder();
			// Each pass moves two letters along, one pass per decimal place: i=0 is units (I,V,X),
			// 2 is tens (X,L,C), 4 is hundreds (C,D,M) and 6 is thousands. With 9 entries the loop
			// runs four times.
			for (int i = 0; i < letters.Length - 2; i += 2)
			{
				// Once num reaches 0, the later passes add nothing, so 42 gets no pieces for
				// hundreds or thousands.
				if (num != 0)
				{
					// Trace for 1994: the digits 4, 9, 9 and 1 give "IV", "XC", "CM" and "M".
					// Inserting each at position 0 builds "MCMXCIV".
					stringBuilder.Insert(0, CombineRomanDigit(letters[i], letters[i + 1], letters[i + 2], num % 10));
					num /= 10;
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Builds one place from a digit from 0 to 9, using the subtractive forms for 4 and 9. For
		/// example, the digit 4 with the tens letters gives "XL". ToRomanNumerals always passes num
		/// % 10 of a positive number, so it never reaches the default branch, which logs and
		/// returns an empty string.
		/// </summary>
		private static string CombineRomanDigit(string one, string five, string ten, int num)
		{
			string result = string.Empty;
			switch (num)
			{
				case 0:
				{
					result = string.Empty;
					break;
				}
				case 1:
				{
					result = one;
					break;
				}
				case 2:
				{
					result = string.Concat(one, one);
					break;
				}
				case 3:
				{
					result = string.Concat(one, one, one);
					break;
				}
				case 4:
				{
					result = string.Concat(one, five);
					break;
				}
				case 5:
				{
					result = five;
					break;
				}
				case 6:
				{
					result = string.Concat(five, one);
					break;
				}
				case 7:
				{
					result = string.Concat(five, one, one);
					break;
				}
				case 8:
				{
					result = string.Concat(five, one, one, one);
					break;
				}
				case 9:
				{
					result = string.Concat(one, ten);
					break;
				}
				default:
				{
					Debug.LogError("Error");
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Only exact, case-sensitive matches from "I" to "XVIII" are recognized. Any other input,
		/// such as "XIX" or "iv", returns 0, so 0 means no match.
		/// </summary>
		public static int GetRomanValue(string romanNumerals)
		{
			int num = 0;
			switch (romanNumerals)
			{
				case "I":
				{
					num = 1;
					break;
				}
				case "II":
				{
					num = 2;
					break;
				}
				case "III":
				{
					num = 3;
					break;
				}
				case "IV":
				{
					num = 4;
					break;
				}
				case "V":
				{
					num = 5;
					break;
				}
				case "VI":
				{
					num = 6;
					break;
				}
				case "VII":
				{
					num = 7;
					break;
				}
				case "VIII":
				{
					num = 8;
					break;
				}
				case "IX":
				{
					num = 9;
					break;
				}
				case "X":
				{
					num = 10;
					break;
				}
				case "XI":
				{
					num = 11;
					break;
				}
				case "XII":
				{
					num = 12;
					break;
				}
				case "XIII":
				{
					num = 13;
					break;
				}
				case "XIV":
				{
					num = 14;
					break;
				}
				case "XV":
				{
					num = 15;
					break;
				}
				case "XVI":
				{
					num = 16;
					break;
				}
				case "XVII":
				{
					num = 17;
					break;
				}
				case "XVIII":
				{
					num = 18;
					break;
				}
				default:
				{
					num = 0;
					break;
				}
			}
			return num;
		}
	}
}
