// A small working replacement for UnityScript's runtime that Unity ships beside the engine, with only the
// member that the game's scripts call: parseFloat.
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static float parseFloat (string value) => float.TryParse (value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN;
	}
}
