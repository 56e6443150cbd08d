/*
 * icZone is a rectangle on a given page of a document type, with an id and a name; its constructor
 * orders the corners so that left <= right and top <= bottom. icZoneList loads every zone row from
 * dbManager.SelectAllZones into icZone objects, and GetZone finds one by id. Database access comes
 * from the ControlManager singleton, read when the list is constructed.
 */
using log4net;
using System.Reflection;
using System.Collections;
using System.Data;
using System.Windows.Forms; 
using System.Data.SqlClient;
namespace ICClasses
{
	public class icZone
	{
        public int _DocType;
        public int _PageNo;
        public int _Left;
        public int _Top;
        public int _Right;
        public int _Bottom;
        public int _ZoneID;
        /// <summary>
        /// Kept unless a caller assigns a name, as Load does from each row.
        /// </summary>
        public string _Name = "Zone";


		/// <summary>
		/// Swaps reversed coordinates, so left 200 and right 40 give _Left 40 and _Right 200; the
		/// id, name, document type and page are left for the caller to assign.
		/// </summary>
		public icZone(int left, int top, int right, int bottom)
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
		}
	}
	/// <summary>
	/// iCZoneList - class for list of zones
	/// </summary>
	/// 
		
	public class icZoneList : ArrayList
	{
		private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private ControlManager controlManager;
        private DataAccess dbManager; 

		public icZoneList()
		{
            controlManager = ControlManager.Instance;
            dbManager = controlManager.GetDBManager();
		}

		/// <summary>
		/// Loads all zones with no filter and appends them, so calling it twice adds each row
		/// again; missing or non-numeric cells become 0 through StringToInteger.
		/// </summary>
		public void Load()
		{
			DataTable datatable = dbManager.SelectAllZones();
			logManager.Info("Load Zones");

			//go through all rows and create zones
			foreach(DataRow dr in datatable.Rows)
			{
				//load the values from the rows
				string strValue = dr["Id"].ToString();
				int zoneId = ICUtil.StringToInteger(strValue);
				string name = dr["Name"].ToString();
		
				strValue = dr["LeftX"].ToString();
				int left  = ICUtil.StringToInteger(strValue);

				strValue = dr["TopY"].ToString();
				int top   = ICUtil.StringToInteger(strValue);

				strValue = dr["RightX"].ToString();
				int right   = ICUtil.StringToInteger(strValue);

				strValue = dr["BottomY"].ToString();
				int bottom   = ICUtil.StringToInteger(strValue);

				strValue = dr["DocTypeId"].ToString();
				int docType   = ICUtil.StringToInteger(strValue);

				strValue = dr["PageNo"].ToString();
				int pageno   = ICUtil.StringToInteger(strValue);
				
				//create a new zone and load it
				icZone zone = new icZone(left,top,right,bottom);
				zone._ZoneID = zoneId;
				zone._Name = name;
				zone._DocType = docType;
				zone._PageNo = pageno;
			
				//add the zone to the list
				Add(zone);
			}
		}

		/// <summary>
		/// Returns the first zone in list order whose _ZoneID matches, or null when none does.
		/// </summary>
		public icZone GetZone(int nZoneID)
		{
			logManager.Info("GetZone - " + nZoneID);
			for(int i=0;i<Count;i++)
			{
				icZone zone = (icZone)this[i];
				if((zone != null) && (zone._ZoneID == nZoneID))
				{
					logManager.Info("Found Zone");
					return zone;
				}
			}
			return null;
		}
		
	}
}
