namespace ICClasses
{
    /// <summary>
    /// One page for the viewer: its file, format and page number in that file.
    /// </summary>
    public class icImageInfo
    {
        public string _strFile;
        private string _strFormat;
        private int _iPageNo;

        public icImageInfo(string strFile, string strFormat, int iPageNo)
        {
            _strFile = strFile;
            _strFormat = strFormat;
            _iPageNo = iPageNo;
        }

        public string GetImageFile()
        {
            return _strFile;
        }

        public string GetFormat()
        {
            return _strFormat;
        }

        public int GetPageNo()
        {
            return _iPageNo;
        }
    }
}
