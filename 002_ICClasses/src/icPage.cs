/*
 * Holds one page record: its IDs, two page numbers, file name, format, a page type and a discard
 * flag. It passes "P" to icObject. All state is changed through plain setters that do no checks.
 */
namespace ICClasses
{
    public class icPage : icObject
    {
        /// <summary>
        /// There is no setter for the page ID, so it is fixed at construction. The batch and
        /// document IDs can be changed with SetBatch and SetDocument.
        /// </summary>
        private int _PageID;
        private int _DocID;
        private int _BatchID;
        /// <summary>
        /// _PageNo and _DocPageNo are stored separately; setting one never changes the other.
        /// </summary>
        private int _PageNo;
        private int _DocPageNo;
        /// <summary>
        /// The page type is not a constructor argument. Every page starts as "A" until SetPageType
        /// is called.
        /// </summary>
        private string _PageType = "A";
        private string _FileName = "";
        private string _Format = "";
        /// <summary>
        /// Pages start as not discarded, and only SetDiscard changes this.
        /// </summary>
        private bool _bDiscarded = false;

        public icPage(int pageID, int batchID, int docID, int pageNo, int docPageNo, string strFileName, string strFormat) 
            : base("P")
        {
            _PageID = pageID;
            _BatchID = batchID;
            _DocID = docID;
            _PageNo = pageNo;
            _DocPageNo = docPageNo;
            _FileName = strFileName;
            _Format = strFormat;
        }

        public void SetPageNo(int pageNo)
        {
            _PageNo = pageNo;
        }

        public void SetDocPageNo(int docPageNo)
        {
            _DocPageNo = docPageNo;
        }

        public void SetBatch(int batchID)
        {
            _BatchID = batchID;
        }

        public void SetDocument(int docID)
        {
            _DocID = docID;
        }

        public void SetPageType(string strType)
        {
            _PageType = strType;
        }

        public void SetFileName(string strFile)
        {
            _FileName = strFile;
        }

        public void SetFormat(string strFormat)
        {
            _Format = strFormat;
        }

        public void SetDiscard(bool bDiscard)
        {
            _bDiscarded = bDiscard;
        }

        public int GetPageNo()
        {
            return _PageNo;
        }

        public int GetDocPageNo()
        {
            return _DocPageNo;
        }

        public int GetDocID()
        {
            return _DocID;
        }

        public int GetBatchID()
        {
            return _BatchID;
        }

        public int GetPageID()
        {
            return _PageID;
        }

        public string GetPageType()
        {
            return _PageType;
        }

        public string GetFileName()
        {
            return _FileName;
        }

        public string GetFormat()
        {
            return _Format;
        }

        public bool IsDiscarded()
        {
            return _bDiscarded;
        }
    }
}
