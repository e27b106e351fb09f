using System;
using System.Collections;

/// <summary>
/// Glyph table of the game font: 4-digit uppercase hex UTF-16 code -> 4-digit hex glyph code.
/// The real table belongs to the font art, which is missing, so this is a placeholder font whose
/// glyph codes equal the character codes, for Basic Latin (0020-007E) and Cyrillic (0400-045F).
/// Codes not in the table are read as "0020" by the callers.
/// </summary>
public static class FontDictionary
{
	private static ExDictionary instance;

	public static ExDictionary I()
	{
		if (instance == null)
		{
			instance = new ExDictionary();
			AddRange(0x0020, 0x007E);
			AddRange(0x0400, 0x045F);
		}
		return instance;
	}

	private static void AddRange(int first, int last)
	{
		for (int c = first; c <= last; c++)
		{
			string code = c.ToString("X4");
			instance.Set(code, code);
		}
	}
}
