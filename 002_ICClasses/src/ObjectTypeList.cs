using System.Collections;
using System.Data;

namespace ICClasses
{
    /// <summary>
    /// The object types (batch and document types), read once at start.
    /// </summary>
    public class ObjectTypeList
    {
        private Hashtable _mBatchTypeNames = new Hashtable();

        public void ReadAllObjectTypes()
        {
            DataAccess dbManager = ControlManager.Instance.GetDBManager();
            _mBatchTypeNames.Clear();
            foreach (DataRow row in dbManager.SelectObjectTypesByType("B").Rows)
                _mBatchTypeNames[ICUtil.StringToInteger(row["Id"].ToString())] = row["Name"].ToString();
        }

        /// <summary>
        /// "" for an ID that names no batch type.
        /// </summary>
        public string GetBatchTypeName(int iBatchType)
        {
            return _mBatchTypeNames.Contains(iBatchType) ? (string)_mBatchTypeNames[iBatchType] : "";
        }
    }
}
