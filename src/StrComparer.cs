/*
 * Compares strings ignoring case under the current culture, so "abc" equals "ABC".
 */
using System.Collections.Generic;

public class StrComparer : IComparer<string>
{
	public int Compare(string x, string y)
	{
		return string.Compare(x, y, true);
	}

}
