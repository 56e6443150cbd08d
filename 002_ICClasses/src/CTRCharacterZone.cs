/*
 * Character zones are rectangles stored for a parent zone, each with an order and OCR and data
 * type strings. icCharacterZoneList is built for one zone id, and Load fills it with one
 * icCharacterZone per row that dbManager.SelectAllCharacterZones returns. GetCharacterZone then
 * finds an entry by its row id. Database access comes from the ControlManager singleton, read when
 * the list is constructed.
 */
using log4net;
using System.Reflection;
using System.Collections;
using System.Data;
using System.Windows.Forms; 
using System.Data.SqlClient;
namespace ICClasses
{
	public class icCharacterZone
	{
        public int		_ZoneID;
        public int      _Order;
		public int		_Left;
		public int		_Top;
		public int		_Right;
		public int		_Bottom;
		public int      _CharZoneID;
		public string   _OCRType = "I";
		public string   _DataType = "STRING";

		/// <summary>
		/// Swaps corners that arrive reversed, so that _Left &lt;= _Right and _Top &lt;= _Bottom
		/// always hold: left 50, right 10, top 80, bottom 20 gives 10, 50, 20, 80. _CharZoneID is
		/// not set here and stays 0 until the caller assigns it.
		/// </summary>
		public icCharacterZone(int zoneId, int order, int left, int top, int right, int bottom, string ocrType, string dataType)
		{	
			//ensure that left is < right
			if(left <= right)
			{
				_Left = left;
				_Right = right;
			}
			else
			{
				_Left = right;
				_Right = left;		
			}

			//ensure that top is < bottom
			if(top <= bottom)
			{
				_Top = top;
				_Bottom = bottom;				
			}
			else
			{
				_Top = bottom;
				_Bottom = top;		
			}
			_ZoneID = zoneId;
            _Order = order;
			_DataType = dataType;
			_OCRType = ocrType;
		}
	}

	public class icCharacterZoneList : ArrayList
	{
		private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private int _ZoneID;
        private ControlManager controlManager;
        private DataAccess dbManager; 

		public icCharacterZoneList(int zoneId)
		{
			_ZoneID = zoneId;

            controlManager = ControlManager.Instance;
            dbManager = controlManager.GetDBManager();
		}

		/// <summary>
		/// Appends to whatever the list already holds, so a second call adds every row again. A
		/// missing or non-numeric cell, including a database null, becomes 0 through
		/// StringToInteger. The zone id comes from each row's ZoneID column, not from _ZoneID.
		/// </summary>
		public void Load()
		{
			DataTable datatable = dbManager.SelectAllCharacterZones(_ZoneID);
			logManager.Info("Load Character Zones");

			//go through all rows and create character zones
			foreach(DataRow dr in datatable.Rows)
			{
				//load the values from the rows
				string strValue = dr["Id"].ToString();
				int charZoneId = ICUtil.StringToInteger(strValue);

				strValue = dr["ZoneID"].ToString();
				int zoneId = ICUtil.StringToInteger(strValue);

                strValue = dr["CharacterOrder"].ToString();
				int order  = ICUtil.StringToInteger(strValue);

				strValue = dr["LeftX"].ToString();
				int left  = ICUtil.StringToInteger(strValue);

				strValue = dr["TopY"].ToString();
				int top   = ICUtil.StringToInteger(strValue);

				strValue = dr["RightX"].ToString();
				int right   = ICUtil.StringToInteger(strValue);

				strValue = dr["BottomY"].ToString();
				int bottom   = ICUtil.StringToInteger(strValue);

				string OCRType = dr["OCRType"].ToString();
				string DataType = dr["DataType"].ToString();

				//create a new zone and load it
				icCharacterZone charZone = new icCharacterZone(zoneId,order,left,top,right,bottom,OCRType,DataType);
				charZone._CharZoneID = charZoneId;
			
				//add the zone to the list
				Add(charZone);
			}
		}

		/// <summary>
		/// Scans in list order and returns the first entry with a matching id, or null when none
		/// matches; null entries are skipped.
		/// </summary>
		public icCharacterZone GetCharacterZone(int nCharZoneID)
		{
			logManager.Info("GetCharZone - " + nCharZoneID);
			for(int i=0;i<Count;i++)
			{
				icCharacterZone charZone = (icCharacterZone)this[i];
				if((charZone != null) && (charZone._CharZoneID == nCharZoneID))
				{
					logManager.Info("Found Character Zone");
					return charZone;
				}
			}
			return null;
		}
	}
}
