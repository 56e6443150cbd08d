using System.Collections;
using System.Data;

namespace ICClasses
{
    /// <summary>
    /// A list of values a property may take, shown as a drop-down.
    /// </summary>
    public class icLookup
    {
        public int ID;
        private ArrayList _mItemList = new ArrayList();

        public icLookup(int iID)
        {
            ID = iID;
        }

        public ArrayList GetItemList()
        {
            return _mItemList;
        }
    }

    public class icLookupList : ArrayList
    {
        /// <summary>
        /// Reads every lookup's values in their order.
        /// </summary>
        public void Load()
        {
            DataAccess dbManager = ControlManager.Instance.GetDBManager();
            DataRowCollection rows = dbManager.FillList("LookupItems", "SELECT LookupId, ItemValue FROM LookupItems ORDER BY LookupId, ItemOrder, ID");
            foreach (DataRow row in rows)
            {
                int iID = ICUtil.StringToInteger(row[0].ToString());
                icLookup lookup = GetLookup(iID);
                if (lookup == null)
                {
                    lookup = new icLookup(iID);
                    Add(lookup);
                }
                lookup.GetItemList().Add(row[1].ToString());
            }
        }

        /// <summary>
        /// null when no lookup has this ID.
        /// </summary>
        public icLookup GetLookup(int iID)
        {
            foreach (icLookup lookup in this)
            {
                if (lookup.ID == iID)
                    return lookup;
            }
            return null;
        }
    }
}
