/*
 * Converts check-box states to the "1"/"0" strings stored in appSettings and back; to_bool treats
 * anything but "1", including null, as false.
 */
using System.Windows;
using WpfApp5.Properties;

namespace WpfApp5
{
	public class bool_to_text
	{
		public static bool to_bool(string text)
		{
			bool value = false;
			if (text == "1")
			{
				value = true;
			}

			if (text == "0")
			{
				value = false;
			}

			return value;
		}

		public static string to_st(bool text)
		{
			string value = "";
			if (text == true)
			{
				value = "1";
			}

			if (text == false)
			{
				value = "0";
			}

			return value;
		}
	}
}
