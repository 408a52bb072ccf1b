using System;

namespace EvviTor
{
	/// <summary>
	/// The program's settings: string values kept in the current user's registry under
	/// Software\key.
	/// </summary>
	public class Registry
	{
		/// <summary>
		/// Returns 0 and sets value when the value was found; otherwise returns -1 and leaves
		/// value alone.
		/// </summary>
		public static int GetStringValue(string key, string name, ref string value)
		{
			Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\" + key);
			if (regKey == null)
			{
				return -1;
			}
			object found = regKey.GetValue(name);
			regKey.Close();
			if (found == null)
			{
				return -1;
			}
			value = found.ToString();
			return 0;
		}

		public static void CreateKey(string key)
		{
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\" + key).Close();
		}

		public static void CreateValueString(string key, string name, string value)
		{
			Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\" + key);
			regKey.SetValue(name, value);
			regKey.Close();
		}
	}
}
