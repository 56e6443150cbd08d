/*
 * Holds one batch's id, name, type id, type name and its page and document counts, tagged "B"
 * through icObject. The counts are stored exactly as callers set them; nothing here computes them,
 * and none of the setters marks the object dirty.
 */
namespace ICClasses
{
    /// <summary>
    /// Summary description for Batch.
    /// </summary>
    public class icBatch : icObject
    {
        private string _BatchName = "";
        /// <summary>
        /// The constructor keeps this default when it is given an empty type name and throws if
        /// that name is null. SetBatchType assigns its name unconditionally, so an empty string
        /// replaces the default there.
        /// </summary>
        private string _BatchTypeName = "<Unknown>";
        private int _BatchID = 0;
        private int _BatchTypeID = 0;
        private int _PageCount = 0;
        private int _DocCount = 0;
        public icBatch(int batchID, string strBatchName, int batchType, string strBatchType) 
			: base("B")
        {
            _BatchID = batchID;
            _BatchName = strBatchName;
            _BatchTypeID = batchType;
            if (strBatchType.Length > 0)
                _BatchTypeName = strBatchType;
        }
        public void SetPageCount(int nCount) {
            _PageCount = nCount;
        }
        public void SetDocCount(int nCount) {
            _DocCount = nCount;
        }
        public void SetBatchName(string strName) {
            _BatchName = strName;
        }
        public void SetBatchType(int batchType, string strTypeName) {
            _BatchTypeID = batchType;
            _BatchTypeName = strTypeName;
        }
        public int GetPageCount() {
            return _PageCount;
        }
        public int GetDocCount() {
            return _DocCount;
        }
        public int GetBatchID() {
            return _BatchID;
        }
        public string GetBatchName() {
            return _BatchName;
        }
        public int GetBatchType() {
            return _BatchTypeID;
        }
        public string GetBatchTypeName() {
            return _BatchTypeName;
        }
    }
}
