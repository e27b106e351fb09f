// Stand-in for UnityScript.Lang.Extensions: UnityScript's string.length.
namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(string s)
		{
			return s.Length;
		}
	}
}
