/*
 * Holds one document record of a batch: its IDs, name, type, page count and an existence flag. It
 * passes "D" to icObject.
 */
namespace ICClasses
{
    public class icDocument : icObject
    {
        /// <summary>
        /// SetDocID can replace the document ID after construction, while the batch ID has no
        /// setter.
        /// </summary>
        private int _DocID;
        private int _BatchID;
        private int _DocTypeID;
        /// <summary>
        /// The page count is not a constructor argument; it stays 0 until SetPageCount is called.
        /// </summary>
        private int _PageCount;
        private string _DocName = "";
        private string _DocTypeName = "<Unknown>";
        private bool _Exists;

        public icDocument(int docID, string strDocName, int batchID, int docType, string strDocType, bool bExists)
            : base("D")
        {
            _DocID = docID;
            _DocName = strDocName;
            _BatchID = batchID;
            _DocTypeID = docType;
            // The type name is set only here. SetDocType later changes the ID alone, so the name
            // keeps the constructor's value.
            _DocTypeName = strDocType;
            _Exists = bExists;
        }

        public void SetPageCount(int nCount)
        {
            _PageCount = nCount;
        }

        public void SetDocID(int nDocID)
        {
            _DocID = nDocID;
        }

        public void SetDocName(string strDocName)
        {
            _DocName = strDocName;
        }

        public void SetDocType(int nDocType)
        {
            _DocTypeID = nDocType;
        }

        public int GetPageCount()
        {
            return _PageCount;
        }

        public int GetBatchID()
        {
            return _BatchID;
        }

        public int GetDocID()
        {
            return _DocID;
        }

        public int GetDocType()
        {
            return _DocTypeID;
        }

        public string GetDocTypeName()
        {
            return _DocTypeName;
        }

        public string GetDocName()
        {
            return _DocName;
        }

        public bool Exists()
        {
            return _Exists;
        }

        public void SetExists(bool bExists)
        {
            _Exists = bExists;
        }
    }
}
