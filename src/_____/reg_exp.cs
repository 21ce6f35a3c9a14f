/*
 * Regex helpers that return capture group 1 of the last match in the text. They return an empty
 * string when nothing matches or the pattern is invalid.
 */
using System;
using System.Text.RegularExpressions;

namespace WpfApp5
{
	public class regexp_class
	{
		private delegate void del_mes(string mes_del, int select);

		public static string reg_chu_kan(string text, string reg)
		{
			string retval = "";
			try
			{
				Regex reg2 = new Regex(reg, RegexOptions.IgnoreCase);
				for (Match m = reg2.Match(text); m.Success; m = m.NextMatch())
				{
					retval = m.Groups[1].Value;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message + ex.StackTrace);
			}

			return retval;
		}

		public static string reg_chu_mline(string text, string reg)
		{
			string retval = "";

			try
			{
				// Singleline lets '.' cross line breaks; unlike reg_chu_kan, matching here is
				// case-sensitive.
				Regex reg2 = new Regex(reg, RegexOptions.Singleline);
				for (Match m = reg2.Match(text); m.Success; m = m.NextMatch())
				{
					retval = m.Groups[1].Value;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message + ex.StackTrace);
			}

			return retval;
		}
	}
}
