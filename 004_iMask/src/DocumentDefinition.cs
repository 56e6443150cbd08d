namespace iMask
{
    /// <summary>
    /// A document type in the tree: its sample file and its properties.
    /// </summary>
    public class DocumentDefinition
    {
        public int _iID;
        public string _strName;
        public string _strSampleFile;
        public PropertyDefinition[] _Properties;

        public DocumentDefinition(int iID, string strName, string strSampleFile, PropertyDefinition[] properties)
        {
            _iID = iID;
            _strName = strName;
            _strSampleFile = strSampleFile;
            _Properties = properties;
        }
    }

    /// <summary>
    /// A property of a document type, under which its zones are drawn.
    /// </summary>
    public class PropertyDefinition
    {
        public int _iID;
        public string _strName;

        public PropertyDefinition(int iID, string strName)
        {
            _iID = iID;
            _strName = strName;
        }
    }
}
