/*
 * Holds one identification rule that maps a scanned page to an object type, and tests a page file
 * against it. Identify picks a path from the method string. For a barcode rule, it reads every
 * barcode in the file through ICUtil.ReadBarcode and returns the rule's object type when any
 * barcode text contains the rule value. For a Position rule, it returns -1 so the caller turns to
 * IdentifyByPosition, which compares the page's place in the batch with the number stored in the
 * value. A result of 0 means no match, and rules of type "D" only apply to the batch id equal to
 * their reference object.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using log4net;
using Bytescout.BarCodeReader;


namespace ICClasses
{
    /// <summary>
    /// Every field is set only by the constructor and read through getters, so a definition does
    /// not change after it is built.
    /// </summary>
    public class IDDefinition
    {
        private int _idID = 0;
        private string _idType = "B";
        private string _idMethod = "Barcode";
        private string _idValue = "";
        
        private int _idObjectType = 0;
        private bool _discardPage = false;

        private int _idRefObject = 0;
        private int _idZone = 0;

        public int GetID()
        {
            return _idID;
        }

        public string GetIDType()
        {
            return _idType;
        }

        public string GetMethod()
        {
            return _idMethod;
        }

        public string GetValue()
        {
            return _idValue;
        }

        public int GetObjectType()
        {
            return _idObjectType;
        }

        public bool GetDiscardPage()
        {
            return _discardPage;
        }

        public int GetZoneID()
        {
            return _idZone;
        }

        public int GetParentObjectID()
        {
            return _idRefObject;
        }

        public IDDefinition(int inid, string inType, string inMethod, string inValue, int inObjectType, bool inDiscard, int inRefObject, int inZone)
        {
            _idID = inid;
            _idType = inType;
            _idMethod = inMethod;
            _idValue = inValue;
            _idObjectType = inObjectType;

            _discardPage = inDiscard;

            _idRefObject = inRefObject;
            _idZone = inZone;
        }

        public int Identify(String strFileName, String strFormat, String strTempFolder, int nBatchID)
        {
            logManager.Info("Identify");
            logManager.Debug("File - " + strFileName);
            logManager.Debug("Format - " + strFormat);
            logManager.Debug("Temp Folder - " + strTempFolder);
            logManager.Debug("Batch Id - " + nBatchID);

            int nRet = 0;

            // Document rules (type "D") are tied to one batch id through the reference object, and
            // any other batch id yields 0 before any image work.
            if (_idType == "D")
            {
                if (nBatchID != _idRefObject)
                    return 0;
            }

            if (strFileName.Length < 0 ) 
            {
                return 0;
            }

            if (strTempFolder.Length < 0 ) 
            {
                return 0;
            }

            if (_idMethod == "Position")
            {
                // -1 is a marker rather than a match: the list's Identify loops add these
                // negatives together, so the caller learns how many position rules were skipped.
                return -1;
            }
            else if (_idMethod == "Barcode")
            {
                nRet = CheckImageBarCodes(strFileName, strFormat, strTempFolder);
            }
            else if (_idMethod == "OCR")
            {
                nRet = OCRDocument(strFileName, strFormat, strTempFolder);    
            }
            
            // Any method string other than Position, Barcode or OCR leaves nRet at 0.
            return nRet;
        }

        /// <summary>
        /// Only non-batch rules are considered: type "B" returns 0 at once, and the batch id must
        /// equal the reference object. The value is parsed as a position; for example, value "3"
        /// with nPosition 3 returns the object type, while nPosition 4 returns 0.
        /// </summary>
        public int IdentifyByPosition(int nBatchID, int nPosition)
        {
            logManager.Info("Identify By Position");
            logManager.Debug("Batch Id - " + nBatchID);
            logManager.Debug("Position - " + nPosition);

            if (_idType == "B")
            {
                return 0;
            }

            if (nBatchID != _idRefObject)
            {
                return 0;
            }

            if (_idMethod == "Position")
            {
                int nPos = ICUtil.StringToInteger(_idValue);

                if (nPos == nPosition)
                    return _idObjectType;
            }

            return 0;
        }

        private static int OCRDocument(string strFileName, string strFormat, string strTempFolder)
        {
            return 0;
        }

        private int CheckImageBarCodes(String strFileName, String strFormat, String strTempFolder)
        {
            logManager.Info("Check Image For Bar Codes");
            logManager.Debug("File - " + strFileName);
            logManager.Debug("Format - " + strFormat);
            logManager.Debug("Temp Folder - " + strTempFolder);
            logManager.Debug("Value - " + _idValue);

            // The barcodes are checked in the order returned, and the first one whose text
            // contains the value decides. The match returns the object type even when it is 0, and
            // callers treat 0 as no match.
            FoundBarcode[] barcodeList = ICUtil.ReadBarcode(strFileName, strFormat, strTempFolder);
            
            foreach (FoundBarcode barcode in barcodeList)
            {       
                string barcodeText = barcode.Value;
                logManager.Debug("Barcode - " + barcodeText);

                // Barcode text and value are both upper-cased, so case does not matter.
                barcodeText = barcodeText.ToUpper();

                // A substring match: value "inv" matches barcode "XINV123"; an empty value matches
                // any barcode.
                int rez = barcodeText.IndexOf(_idValue.ToUpper());
                if (rez >= 0)
                {
                    int retType = _idObjectType;

                    return retType;

                }
            }

            return 0;
        }

        /// <summary>
        /// One log4net logger shared by all instances, named after the declaring type.
        /// </summary>
        private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
