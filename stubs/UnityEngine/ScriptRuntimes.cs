// Small working replacements for the two script runtimes that Unity ships beside the engine, with only the
// members that the game's scripts call: UnityScript's parseFloat and Boo's operator helpers.
using System;
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static float parseFloat (string value) => float.TryParse (value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN;
		public static float parseFloat (float value) => value;
		public static float parseFloat (double value) => (float)value;
		public static float parseFloat (int value) => value;
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition (string lhs, string rhs) => lhs + rhs;

		public static bool op_Equality (Array lhs, Array rhs)
		{
			if (lhs == null || rhs == null)
				return lhs == rhs;
			if (lhs.Length != rhs.Length)
				return false;
			for (int i = 0; i < lhs.Length; i++)
				if (!EqualityOperator (lhs.GetValue (i), rhs.GetValue (i)))
					return false;
			return true;
		}

		public static bool EqualityOperator (object lhs, object rhs) => lhs == null || rhs == null ? lhs == rhs : lhs.Equals (rhs);
	}
}
