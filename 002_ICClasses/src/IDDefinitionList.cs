/*
 * Keeps two in-memory lists of identification rules, one for batches and one for documents, and
 * runs a page file through them. ReadAllDefinitions loads every rule row from the database and
 * routes it by its type: "B" rows go to the batch list and all others to the document list, while
 * AddDefinition appends rules directly. IdentifyBatch and IdentifyDocument try their list in
 * insertion order and stop at the first positive object type, also reporting that rule's discard
 * flag. When nothing matches they return the sum of the zero or negative results, which tells the
 * caller whether IdentifyDocumentByPosition is worth trying.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;

using log4net;
using Bytescout.BarCodeReader;


namespace ICClasses
{
    public class IDDefinitionList
    {
        /// <summary>
        /// Both lists hold IDDefinition objects. The order of addition is the order in which rules
        /// are tried, so an earlier matching rule wins over a later one.
        /// </summary>
        private ArrayList _mBatchDefinitions = new ArrayList();
        private ArrayList _mDocDefinitions = new ArrayList();

        private ControlManager controlManager;
        private DataAccess dbManager;

        /// <summary>
        /// Returns the field itself, so a caller that adds or removes entries changes what
        /// IdentifyBatch and the lookup methods see.
        /// </summary>
        public ArrayList GetBatchIdList()
        {
            return _mBatchDefinitions;
        }

        public ArrayList GetDocIdList()
        {
            return _mDocDefinitions;
        }

        /// <summary>
        /// Takes the database access object from the ControlManager singleton; ReadAllDefinitions
        /// depends on it.
        /// </summary>
        public IDDefinitionList()
        {
            controlManager = ControlManager.Instance;
            dbManager = controlManager.GetDBManager();    
        }

        public void AddDefinition(IDDefinition inIddef, bool bBatch)
        {
            logManager.Info("Add ID Identification");
            logManager.Debug("Ideintification - " + inIddef.GetID());
            logManager.Debug("Is Batch - " + bBatch);

            if (bBatch)
            {
                _mBatchDefinitions.Add(inIddef);
            }
            else
            {
                _mDocDefinitions.Add(inIddef);
            }
        }

        /// <summary>
        /// Files the new rule by bBatch, not by its type string, so here a type "B" rule can land
        /// in the document list, unlike in ReadAllDefinitions.
        /// </summary>
        public void AddDefinition(int inid, string inType, string inMethod, string inValue, int inObjectType, bool inDiscard, int inRefObject, int inZone, bool bBatch)
        {
            logManager.Info("Add ID Definition");
            logManager.Debug("Id - " + inid);
            logManager.Debug("Type - " + inType);
            logManager.Debug("Method - " + inMethod);
            logManager.Debug("Value - " + inValue);
            logManager.Debug("ObjectType - " + inObjectType);
            logManager.Debug("RefObject - " + inRefObject);
            logManager.Debug("Is Batch - " + bBatch);

            IDDefinition iddef = new IDDefinition(inid, inType, inMethod, inValue, inObjectType, inDiscard, inRefObject, inZone);
            
            if (bBatch)
            {
                _mBatchDefinitions.Add(iddef);
            }
            else
            {
                _mDocDefinitions.Add(iddef);
            }
        }

        /// <summary>
        /// The lists are not cleared first, so calling this twice adds every row a second time.
        /// </summary>
        public void ReadAllDefinitions()
        {
            logManager.Info("Read All Id Definitions");

            DataTable identTable = dbManager.SelectAllObjectIdentifications();

            string strResult;
            // Expected column order: 0 id, 1 type, 2 method, 3 value, 4 batch object type, 5
            // document object type, 6 discard flag, 7 reference object, 8 zone.
            foreach (DataRow row in identTable.Rows )
            {
                strResult = row[0].ToString();
                int id = ICUtil.StringToInteger(strResult);

                string type = row[1].ToString();
                string method = row[2].ToString();
                string strValue = row[3].ToString();

                int retType;
                // Batch rules take their object type from column 4 and all others from column 5;
                // the other column is ignored.
                if (type == "B")
                {
                    strResult = row[4].ToString();
                }
                else
                {
                    strResult = row[5].ToString();
                }
                retType = ICUtil.StringToInteger(strResult);


                strResult = row[6].ToString();
                // The discard text is lower-cased before it is parsed.
                strResult = strResult.ToLower();
                bool bDiscard = ICUtil.StringToBoolean(strResult);

                strResult = row[7].ToString();
                int nRefObject = ICUtil.StringToInteger(strResult);

                strResult = row[8].ToString();
                int nZone = ICUtil.StringToInteger(strResult);

                IDDefinition idDef = new IDDefinition(id, type, method, strValue, retType, bDiscard, nRefObject, nZone);

                if (type == "B")
                {
                    logManager.Debug("Batch ID Definition - " + idDef.GetID());

                    _mBatchDefinitions.Add(idDef);
                }
                else
                {
                    logManager.Debug("Doc ID Definition - " + idDef.GetID());

                    _mDocDefinitions.Add(idDef);
                }
            }
        }

        public int IdentifyBatch(String strFileName, String strFormat, String strTempFolder, ref bool bDiscard)
        {
            logManager.Info("Identify Batch");
            logManager.Debug("File - " + strFileName);
            logManager.Debug("Format - " + strFormat);
            logManager.Debug("Temp Folder - " + strTempFolder);
            logManager.Debug("Discard - " + bDiscard);

            // The flag is reset first, so it stays false unless a rule returns a positive type.
            bDiscard = false;
            int retType = 0;

            int nCount = _mBatchDefinitions.Count;
            for (int jj = 0; jj < nCount; jj++)
            {
                IDDefinition iddef = (IDDefinition)_mBatchDefinitions[jj];

                // Batch id 0 is passed, so a type "D" rule placed in this list can only match if
                // its reference object is 0.
                int id = iddef.Identify(strFileName, strFormat, strTempFolder, 0);
                if (id > 0)
                {
                    bDiscard = iddef.GetDiscardPage();
                    return id;
                }
                else
                {
                    // Only 0 or -1 reach here. For example, two Position rules and one failed
                    // barcode rule sum to -2, and a negative total signals that position matching
                    // is needed.
                    retType += id;
                }
            }

            return retType;
        }

        public int IdentifyDocument(String strFileName, String strFormat, String strTempFolder, int nBatchID, ref bool bDiscard)
        {
            logManager.Info("Identify Batch");
            logManager.Debug("File - " + strFileName);
            logManager.Debug("Format - " + strFormat);
            logManager.Debug("Temp Folder - " + strTempFolder);
            logManager.Debug("Batch Id - " + nBatchID);
            logManager.Debug("Discard - " + bDiscard);

            bDiscard = false;
            int retType = 0;

            int nCount = _mDocDefinitions.Count;
            for (int jj = 0; jj < nCount; jj++)
            {
                IDDefinition iddef = (IDDefinition)_mDocDefinitions[jj];

                // The real batch id is passed here, so document rules bound to other batches
                // return 0 without reading the image.
                int id = iddef.Identify(strFileName, strFormat, strTempFolder, nBatchID);
                if (id > 0)
                {
                    bDiscard = iddef.GetDiscardPage();
                    return id;
                }
                else
                {
                    retType += id;
                }
            }

            return retType;
        }

        /// <summary>
        /// Returns the first positive object type among the document rules that match this batch id
        /// and page position, or 0 when none does; batch rules are never consulted.
        /// </summary>
        public int IdentifyDocumentByPosition(int nBatchID, int nPosition)
        {
            logManager.Info("Identify Document By Position");
            logManager.Debug("Batch Id - " + nBatchID);
            logManager.Debug("Position - " + nPosition);

            int nCount = _mDocDefinitions.Count;
            for (int jj = 0; jj < nCount; jj++)
            {
                IDDefinition iddef = (IDDefinition)_mDocDefinitions[jj];

                int id = iddef.IdentifyByPosition(nBatchID, nPosition);
                if (id > 0)
                {
                    return id;
                }
            }

            return 0;
        }

        /// <summary>
        /// Builds a new list, possibly empty, of batch rules whose object type equals the given id,
        /// in list order, skipping null entries.
        /// </summary>
        public ArrayList GetIdentificationsForBatchType(int nBatchTypeID)
        {
            ArrayList aList = new ArrayList();

            int nCount = _mBatchDefinitions.Count;
            for (int jj = 0; jj < nCount; jj++)
            {
                IDDefinition iddef = (IDDefinition)_mBatchDefinitions[jj];
                if (iddef != null)
                {
                    if (iddef.GetObjectType() == nBatchTypeID)
                    {
                        aList.Add(iddef);
                    }
                }
            }

            return aList;
        }

        /// <summary>
        /// Same filter as the batch version, applied to the document list.
        /// </summary>
        public ArrayList GetIdentificationsForDocType(int nDocTypeID)
        {
            ArrayList aList = new ArrayList();

            int nCount = _mDocDefinitions.Count;
            for (int jj = 0; jj < nCount; jj++)
            {
                IDDefinition iddef = (IDDefinition)_mDocDefinitions[jj];
                if (iddef != null)
                {
                    if (iddef.GetObjectType() == nDocTypeID)
                    {
                        aList.Add(iddef);
                    }
                }
            }

            return aList;
        }

        /// <summary>
        /// One log4net logger shared by all instances, named after the declaring type.
        /// </summary>
        private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
