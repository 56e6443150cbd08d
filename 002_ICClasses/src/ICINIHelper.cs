/*
 * Reads and writes keys in the Windows INI file at path through the kernel32 private-profile
 * functions.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace ICClasses
{
	public class ICINIHelper
	{
		public string path;

		[DllImport("kernel32")]
		private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(string section, string key, string def,
			StringBuilder retVal, int size, string filePath);

		public ICINIHelper(string INIPath)
		{
			path = INIPath;
		}

		public void IniWriteValue(string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section,Key,Value,this.path);
		}

		/// <summary>
		/// Returns an empty string when the section or key is absent; the 255-character buffer
		/// limits a returned value to 254 characters.
		/// </summary>
		public string IniReadValue(string Section, string Key)
		{
			StringBuilder temp = new StringBuilder(255);
			int i = GetPrivateProfileString(Section,Key,"", temp, 255, this.path);
			return temp.ToString();
		}

	}
}
