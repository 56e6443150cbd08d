/*
 * Static helpers that turn strings into values without throwing, map booleans and type names to
 * database literals, prepare folder paths and open the help manual. ReadBarcode keeps a static
 * cache keyed by file name, so the barcode Reader decodes each image once per process.
 */
using System;
using System.Windows.Forms;
using log4net;
using System.Data.SqlClient;
using System.Collections;
using Bytescout.BarCodeReader;

namespace ICClasses
{
	/*
	 * Simple utility class - includes functions for:
	 * 
	 * 1)	Converting string boolean to bool
	 * 2)	Valid date check
	 * 
	 */

	public class ICUtil
	{
		static ICUtil()
		{
		}

		/// <summary>
		/// Case-insensitive: "1", "true" or "YES" give true, and every other string gives false;
		/// strBool must not be null, since ToUpper is called on it.
		/// </summary>
		public static bool StringToBoolean(string strBool)
		{
			bool bBool = false;
			string strCheck = strBool.ToUpper();
			if(strCheck == "1")
			{ 
				bBool = true;
			}
			else if(strCheck == "TRUE")
			{
				bBool = true;
			}
			else if(strCheck == "YES")
			{
				bBool = true;
			}
			return bBool;
		}

		/// <summary>
		/// Returns 0 when parsing fails, so "abc", "", null and "3000000000" (beyond int range) all
		/// give 0, and a caller cannot tell them from a real "0".
		/// </summary>
		public static int StringToInteger(string strInt)
		{
			int nInt = 0;
			try
			{
				nInt = int.Parse(strInt);
			}
			catch(Exception)
			{
			}
			return nInt;
		}

		/// <summary>
		/// Chooses the literal by DataAccess.GetDatabaseType(): "1" or "0" when it is "SQL",
		/// otherwise "TRUE" or "FALSE".
		/// </summary>
		public static string BooleanToString(bool bBool)
		{
			string dbType = DataAccess.GetDatabaseType();

			if(dbType == "SQL")
			{
				if(bBool == true)
					return "1";
				else
					return "0";
			}
			else
			{
				if(bBool == true)
					return "TRUE";
				else
					return "FALSE";
			}

		}

		public static bool IsValidDate(string strValue)
		{
			try
			{
				DateTime dt = DateTime.Parse(strValue);
				return true;
			}
			catch(Exception e)
			{
				return false;
			}
		}

		public static bool IsValidInteger(string strValue)
		{
			try
			{
				int nInt = int.Parse(strValue);
				return true;
			}
			catch(Exception e)
			{
				return false;
			}
		}

		public static bool IsValidDecimal(string strValue)
		{
			try
			{
				double nFloat = double.Parse(strValue);
				return true;
			}
			catch(Exception e)
			{
				return false;
			}
		}

		/// <summary>
		/// Maps property types, matched case-insensitively, to SQL column types, so "integer" gives
		/// "INT"; an unknown type gives the text "&lt;ERROR&gt;".
		/// </summary>
		public static string GetDataTypeName(string strPropType)
		{
			string strDBType = DataAccess.GetDatabaseType();
			string strRet = "<ERROR>";
			string strUpper = strPropType.ToUpper();

			switch(strUpper)
			{
				case "STRING":
						strRet = "NVARCHAR";
						break;
				case "INTEGER":
						strRet = "INT";
						break;
				case "DATE":
						strRet = "DATETIME";
						break;
				case "DOUBLE":
						strRet = "FLOAT";
						break;
				case "BOOLEAN":
						strRet = "BIT";
						break;
			}
			return strRet;
		}

		/// <summary>
		/// Creates the folder when it is absent, then rereads its state to confirm it now exists.
		/// An empty path, a failed create or any IO exception returns false. The length check sits
		/// outside the try, so strPath must not be null.
		/// </summary>
		public static bool ValidateFolder(string strPath)
		{
			if(strPath.Length <= 0)
				return false;
			
			try
			{
				//create a directory if it doesn't exist
				System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(strPath);
				if(!dir.Exists)
				{
					dir.Create();
					dir.Refresh();
					if(!dir.Exists)
					{
						return false;
					}
				}
			}
			catch(Exception e)
			{
				return false;
			}
			
			return true;
		}

		public static ICConfiguration LoadConfigurations()
		{
			ICConfiguration icConfig = new ICConfiguration();
			return icConfig;
		}

		public static string GetApplicationDirectory()
		{
			//return the path of the current executable
			string strAppPath = Application.ExecutablePath;
			// ExecutablePath ends in the file name, so the name is cut after the last separator:
			// "C:\App\cap.exe" gives "C:\App\".
			if(strAppPath[strAppPath.Length-1] != '\\')
			{
				strAppPath = strAppPath.Remove(strAppPath.LastIndexOfAny(new char[] { '\\', '/' })+1);
			}
			return strAppPath;
		}

		/// <summary>
		/// Returns everything after the last dot, lower-cased: "Scan.TIF" gives "tif". With no dot
		/// the index is -1 + 1 = 0, so the whole name comes back ("readme" gives "readme"); a null
		/// name gives "".
		/// </summary>
		public static string GetFileExtension(string strFileName)
		{
			string strExtension = "";
			try
			{
				string strFile = strFileName.ToLower();
				int nLocation = strFile.LastIndexOf('.') + 1;
				strExtension = strFile.Substring(nLocation);
			}
			catch(Exception e)
			{
			}
			return strExtension;
		}

		/// <summary>
		/// Adds a \ to a folder path
		/// </summary>
		/// <param name="inString"></param>
		/// <returns></returns>
		public static string AppendSlash(string inString)
		{
			// A Default Root Directory
			string strPath = "\\";
			// An empty input returns the root "\" instead; "C:\Temp" becomes "C:\Temp\", and
			// "C:\Temp\" is left as it is.
			if(inString.Length > 0)
			{
				// append a Back Slash to the end of the Path
				strPath = inString;
				if(inString[inString.Length-1] != '\\')
				{
					strPath = strPath + "\\" ;
				}
			}
			return strPath;
		}

		/// <summary>
		/// The cache key is the exact file-name string. Later calls with the same name return the
		/// stored array without reading the file again, even if it changed, while a differently
		/// cased or relative path is read anew.
		/// </summary>
		public static FoundBarcode[] ReadBarcode(string strFileName, string strFormat, string strTempFolder)
		{	
			//use bytescout to recognize the barcodes in the file
			if(imageBarcodes == null)
			{
				imageBarcodes = new Hashtable();
			}

			FoundBarcode[] barcodes;

			//get the barcodes for each image
			if(imageBarcodes.Contains(strFileName))
			{
				barcodes = (FoundBarcode[])imageBarcodes[strFileName];
			}
			else
			{
				Reader reader = new Reader();
				barcodes = reader.ReadFrom(strFileName);
				imageBarcodes.Add(strFileName,barcodes);
			}
			return barcodes;
		}

		public static bool isNumeric(string val) 
		{
			double _val;
			// NumberStyles.Integer allows surrounding whitespace and a leading sign but no decimal
			// point, so " -7 " is true and "12.5" is false; parsing as a double also accepts digit
			// strings too large for int.
			return double.TryParse(val, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.CurrentInfo, out _val); 
		}

        public static void ApplicationHelp(string _strAppFolder)
        {
            string strFile = _strAppFolder + "\\Help\\ValroRel iCapture User Manual _Desktop Version.pdf";
            System.IO.FileInfo fi = new System.IO.FileInfo(strFile);
            if (fi.Exists)
            {
                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                info.FileName = strFile;
                if (System.IO.Path.DirectorySeparatorChar == '/')
                {
                    // Mono's shell starts only programs: the desktop's opener shows the PDF.
                    info.FileName = "xdg-open";
                    // The full path is quoted so that a path containing spaces reaches the opener
                    // as a single argument.
                    info.Arguments = "\"" + fi.FullName + "\"";
                }
                info.CreateNoWindow = false;
                info.WorkingDirectory = _strAppFolder;
                System.Diagnostics.Process.Start(info);
            }
            else
            {
                MessageBox.Show("Cannot find the Ihelp file in the application directory");
            }
        }

		private static Hashtable imageBarcodes;
	}
}
