/*
 * Base class for document index editors. It keeps an ordered list of IndexProperty objects, fills
 * their values from one database row, lays out a label and input control for each on a WinForms
 * panel, validates the values, and turns them into SQL search fragments. Values enter through
 * ReadIndexData and SetIndexValue. CreateControls then links each property and its control both
 * ways: the control's Tag holds the property, and the property holds the control.
 * ValidateIndexData and ConstructSearchSQL read the values back through GetIndexValue. The
 * _bSearch and _bSearchResult flags change the behaviour of each of these stages. Focusing an
 * input can ask the image viewer, through the LoadFunction delegate, to show the document and zone
 * that belong to the property.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using ICControls;
using log4net;
using log4net.Config;

namespace ICClasses
{
    /// <summary>
    /// Nothing in this class adds to _mPropertyList or assigns _bSearch, _bBatchIndexer or
    /// LoadFunction, so they stay empty, false or null unless a subclass sets them.
    /// </summary>
    public abstract class icIndexer
    {
        /// <summary>
        /// Y coordinate just below the last row laid out by CreateControls, returned by
        /// GetBottomPosition. It stays at its old value (0 at first) when CreateControls finds no
        /// properties.
        /// </summary>
        protected int _yEndPos;
        /// <summary>
        /// Layout in pixels: labels start at x=10 and inputs at x=150; inputs are 200 wide with 5
        /// between rows; the first row starts at y=_yMargin, which SetTopMargin can change.
        /// </summary>
        protected int _xLabelMargin = 10;
        protected int _yMargin = 10;
        protected int _xControlMargin = 150;
        protected int _ySpacing=5;
        protected int _ControlWidth=200;

        /// <summary>
        /// Static, so one zone list and one lookup list are shared by every indexer instance;
        /// LoadZones and LoadLookups fill them and set the matching flag.
        /// </summary>
        protected static icZoneList _mZoneList = new icZoneList();
        protected static icLookupList _mLookupList = new icLookupList();
        
        /// <summary>
        /// Ordered IndexProperty entries that drive layout, tab order, validation, query building
        /// and the schema table; null entries are allowed and are skipped by every loop here.
        /// </summary>
        protected ArrayList _mPropertyList = new ArrayList();
        /// <summary>
        /// Descriptions of the properties that added a criterion in the last ConstructSearchSQL
        /// call, in the same order as the columns of its select list.
        /// </summary>
        protected ArrayList _SearchColumnList = new ArrayList();
        protected Panel _controlPanel;
        /// <summary>
        /// In search mode, pickers get blank choices, numeric boxes accept operators, date pickers
        /// start blank, required marks, zone drawing and validation are left out.
        /// </summary>
        protected bool _bSearch;
        /// <summary>
        /// In search-result mode, inputs show their values but are disabled or read-only.
        /// </summary>
        protected bool _bSearchResult;
        private static bool _zonesLoaded;
        protected static bool _lookupsLoaded;
        
        protected icImageViewer _mImageViewer;
        /// <summary>
        /// GetCurrentMethod runs inside this class's static initializer, so the logger is named
        /// after icIndexer even when a derived class writes to it.
        /// </summary>
        protected static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// When false, batch properties are hidden in plain indexing mode; see CanSkipProperty.
        /// </summary>
        protected bool _bBatchIndexer;
        protected ICClasses.Configuration.IConfigurationHandler baseObjConfiguration;
        protected ControlManager    controlManager;
        protected DataAccess        dbManager ;

        /// <summary>
        /// Called with the viewer's document ID and the zone's document type when an input gains
        /// focus, and with (0, 0) when the header is clicked; skipped when null.
        /// </summary>
        protected delegate void LoadDocumentInViewer(int nDocID, int nDocType);
        protected LoadDocumentInViewer LoadFunction;
        public icIndexer()
        {
            // The database object must be in place before ReadIndexData is used, so it is fetched
            // here rather than on first use.
            controlManager  =   ControlManager.Instance;
            baseObjConfiguration = controlManager.GetBaseConfigurationObj;
            dbManager = controlManager.GetDBManager();


        }
        public virtual void SetImageViewer(icImageViewer icViewer)
        {
            _mImageViewer = icViewer;
        }
        public icImageViewer GetImageViewer()
        {
            return _mImageViewer;
        }

        /// <summary>
        /// Logs on every call but loads only on the first successful one: the flag is set after
        /// Load returns, so if Load throws, the next call tries again.
        /// </summary>
        protected static void LoadLookups()
        {
            logManager.Info("Load Lookups");
            if( _lookupsLoaded)
                return;
            _mLookupList.Load();
            _lookupsLoaded = true;
        }
        /// <summary>
        /// Same once-only pattern as LoadLookups, applied to the shared zone list.
        /// </summary>
        protected static void LoadZones()
        {
            logManager.Info("Load Zones");
            if( _zonesLoaded)
                return;
            _mZoneList.Load();            
            _zonesLoaded = true;
        }
        public ArrayList GetSearchColumnList()
        {
            return _SearchColumnList;
        }
        public ArrayList GetPropertyList()
        {
            return _mPropertyList;
        }
        public int GetBottomPosition()
        {
            return _yEndPos;
        }
        public void SetTopMargin(int yMargin)
        {
            _yMargin = yMargin;
        }

        public void SetSearchResult(bool bSR)
        {
            _bSearchResult = bSR;
        }
        /// <summary>
        /// Matches a result column to a property by the name "COLUMN_" plus the property ID, after
        /// upper-casing the incoming name. For example, "Column_12" becomes "COLUMN_12" and sets
        /// property 12. Setting a value also marks the column as valid.
        /// </summary>
        public void SetIndexValue(string strColName, string strColValue)
        {
            logManager.Info("Set Index Value");
            logManager.Debug("Column Name - " + strColName);
            logManager.Debug("Column Value - " + strColValue);
 
            int iPropCount = _mPropertyList.Count;
            // Stops at the first property that matches; a column that matches no property is
            // silently ignored.
            for(int i=0;i<iPropCount;i++)
            {
                IndexProperty bProp = (IndexProperty)_mPropertyList[i];
                if( bProp == null)
                    continue;
                string strTableColumn = "COLUMN_" + bProp.GetPropertyID();
                string strIndexColumn = strColName.ToUpper();
                if( strTableColumn == strIndexColumn)
                {
                    bProp.SetIndexValue(strColValue);
                    bProp.SetColumnValidity(true);
                    break;
                }
            }
        }
        /// <summary>
        /// Loads one record's index values into the property list by key. When no row exists, each
        /// property whose column the table has is blanked instead, so values left from a previous
        /// record do not remain.
        /// </summary>
        protected void ReadIndexData(string strTableName, string strKeyColumn, int iKeyValue)
        {
            logManager.Info("Read Index Data");
            logManager.Debug("Table Name - " + strTableName);
            logManager.Debug("Key Column Name - " + strKeyColumn);
            logManager.Debug("Key Column Value - "+ iKeyValue);
            
            DataTable dataTable = dbManager.SelectColumnsFromTableByKey(strTableName, strKeyColumn, iKeyValue);
            // Only the first returned row is used, even if the key matches several.
            if( dataTable.Rows.Count > 0)
            {
                DataRow row = dataTable.Rows[0];
                DataColumnCollection indexColumns = dataTable.Columns;
                int iColCount = indexColumns.Count;
                for(int i=0;i<iColCount;i++)
                {
                    DataColumn indexColumn = indexColumns[i];
                    string   strColName = indexColumn.ColumnName;
                    // A database null turns into an empty string here, since DBNull.ToString
                    // returns "".
                    string   strColValue =row[i].ToString();
                    SetIndexValue(strColName, strColValue);
                }
            }
            else
            {
                // No row: the table's column names come from the schema, and each is fed an empty
                // value through the same name matching.
                ArrayList colList = dbManager.GetColumnList(strTableName);
                int iColCount = colList.Count;
                for( int i=0; i<iColCount; i++)
                {
                    string strColName = (string)colList[i];
                    SetIndexValue(strColName, "");
                }
            }
        }
        /// <summary>
        /// Hides a property only when all three hold: it is a batch property, this is not a batch
        /// indexer, and neither search nor search-result mode is on.
        /// </summary>
        private bool CanSkipProperty(IndexProperty bProp)
        {
            logManager.Info("Can Skip Property");
            logManager.Debug("Property - " + bProp.GetPropertyName());

            if( !_bBatchIndexer && bProp.IsBatchProperty())
            {
                if( !_bSearch && !_bSearchResult)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Builds a header and one label-plus-input row per shown property on the panel, and
        /// returns the last tab index used. For example, with lastTab 4 and three shown properties,
        /// the inputs get tab indexes 5, 6 and 7, and 7 is returned.
        /// </summary>
        public int CreateControls(Panel indexPanel, int lastTab, bool bClear, string strHeader)
        {
            logManager.Info("Create Controls");

            _controlPanel = indexPanel;
            // With bClear false, existing controls stay and the new rows start at _yMargin, so a
            // caller can stack several indexers on one panel.
            if( bClear)
                indexPanel.Controls.Clear();

            int iPropCount = _mPropertyList.Count;
            int yPos = _yMargin;
            int tabIndex = lastTab;
            // With no properties the panel may already be cleared, but no header is added, lastTab
            // comes back unchanged and _yEndPos is not updated.
            if( iPropCount <= 0)
                return tabIndex;
            // The header is a read-only, non-tab-stop text box styled as a caption; clicking it
            // calls LoadFunction with (0, 0).
            TextBox headerBox = new TextBox();
            headerBox.Width = _xControlMargin + _ControlWidth;
            headerBox.Location = new Point(_xLabelMargin, yPos);
            // Advances by the box height as it is at this point, before the caption font is
            // assigned. With the default 5 spacing and _yMargin 10, the first row sits at 15 plus
            // that height.
            yPos = yPos + headerBox.Height + _ySpacing;
            headerBox.TextAlign = HorizontalAlignment.Center;
            headerBox.TabStop =false;
            headerBox.BackColor = SystemColors.GrayText;
            headerBox.ForeColor = SystemColors.HighlightText;
            headerBox.BorderStyle = BorderStyle.None;
            headerBox.Cursor = Cursors.Hand;            
            headerBox.Click+=new EventHandler(headerBox_Click);
            headerBox.Text = strHeader;
            headerBox.Font = SystemFonts.CaptionFont;
            headerBox.ReadOnly = true;
            indexPanel.Controls.Add(headerBox);
            for( int i=0; i<iPropCount;i++)
            {
                IndexProperty   bProp = (IndexProperty)_mPropertyList[i];
                if( bProp == null)
                {
                    continue;
                }
                if( CanSkipProperty(bProp))
                    continue;
                    
                logManager.Debug("Property - " + bProp.GetPropertyDescription());
                logManager.Debug("Property Type - " + bProp.GetDataType());
                Label propLabel = new Label();
                string strPropDesc = bProp.GetPropertyDescription();
                // The asterisk marks required fields only outside search mode, because empty
                // criteria are allowed in a search.
                if( bProp.IsRequired())
                {
                    if(!_bSearch)
                        strPropDesc  += "*";
                }
                propLabel.Text = strPropDesc;
                propLabel.Location = new Point(_xLabelMargin, yPos);
                indexPanel.Controls.Add(propLabel);

                // Incremented before the input is created, so each shown property gets the next
                // index even if its type produces no input.
                tabIndex +=1;

                string strDataType = bProp.GetDataType();
                icLookup icLpk = bProp.GetLookup();
                // A lookup takes precedence over the data type: any property with a lookup gets a
                // drop-down of the lookup items.
                if( icLpk != null)
                {
                    logManager.Debug("Property Lookup - " + icLpk.ID);

                    ComboBox propComboBox = new ComboBox();
                    propComboBox.Width = _ControlWidth;
                    propComboBox.Location = new Point(_xControlMargin,yPos);
                    propComboBox.TabIndex = tabIndex;
                    // A blank first item lets a search leave this criterion unset.
                    if(_bSearch)
                    {
                        propComboBox.Items.Add("");
                    }

                    ArrayList itemList = icLpk.GetItemList();
                    int iItemCount = itemList.Count;
                    for (int j = 0; j < iItemCount; j++)
                    {
                        propComboBox.Items.Add((string)itemList[j]);
                    }
                    // DropDownList restricts the selection to the listed items, so free text
                    // cannot be typed.
                    propComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    if( bProp.GetIndexValue().Length >0)
                        propComboBox.Text = bProp.GetIndexValue();
                    // The Tag lets the focus handlers find the property from the control, and
                    // SetPropertyControl gives the property its control.
                    propComboBox.Tag = bProp;
                    // Zone drawing on focus is hooked up only when indexing, not when searching.
                    if(!_bSearch)
                        propComboBox.GotFocus+=new EventHandler(propComboBox_GotFocus);
                    if( _bSearchResult)
                        propComboBox.Enabled =false;
                    indexPanel.Controls.Add(propComboBox);

                    yPos = yPos + propComboBox.Height + _ySpacing;

                    bProp.SetPropertyControl(propComboBox);
                }
                else
                {
                    // Types are compared exactly, so they must arrive in upper case. A type not
                    // listed here gets a label but no input, and yPos does not advance.
                    switch(strDataType)
                    {
                        case "STRING":
                            TextBox propTextBox = new TextBox();
                            propTextBox.Width = _ControlWidth;
                            propTextBox.Location = new Point(_xControlMargin,yPos);
                            propTextBox.TabIndex = tabIndex;
                            if( bProp.GetIndexValue().Length >0)
                                propTextBox.Text = bProp.GetIndexValue();
                            propTextBox.Tag = bProp;
                            if( !_bSearch)
                                propTextBox.GotFocus+=new EventHandler(propTextBox_GotFocus);
                            if(_bSearchResult)
                                propTextBox.ReadOnly = true;
                            indexPanel.Controls.Add(propTextBox);

                            yPos = yPos + propTextBox.Height + _ySpacing;

                            bProp.SetPropertyControl(propTextBox);
                            break;
                        case "INTEGER":
                            NumericTextBox propNumBox = new NumericTextBox();
                            propNumBox.Width = _ControlWidth;
                            propNumBox.Location = new Point(_xControlMargin,yPos);
                            propNumBox.TabIndex = tabIndex;
                            if( bProp.GetIndexValue().Length >0)
                                propNumBox.Text = bProp.GetIndexValue();
                            propNumBox.Tag = bProp;
                            if( !_bSearch)
                                propNumBox.GotFocus+=new EventHandler(propNumBox_GotFocus);
                            if(_bSearchResult)
                                propNumBox.ReadOnly = true;
                            // Operators let search text such as ">=5" through, for GetQueryValue
                            // to parse.
                            if(_bSearch)
                                propNumBox.AllowOperators = true;
                            indexPanel.Controls.Add(propNumBox);

                            yPos = yPos + propNumBox.Height + _ySpacing;

                            bProp.SetPropertyControl(propNumBox);
                            break;
                        case "DOUBLE":
                            NumericTextBox propDblBox = new NumericTextBox();
                            propDblBox.Width = _ControlWidth;
                            propDblBox.Location = new Point(_xControlMargin,yPos);
                            propDblBox.TabIndex = tabIndex;
                            // Decimal input is limited to 10 digits with at most 4 after the
                            // point.
                            propDblBox.MaxDigits = 10;
                            propDblBox.MaxDecimals =4;
                            if( bProp.GetIndexValue().Length >0)
                                propDblBox.Text = bProp.GetIndexValue();
                            propDblBox.Tag = bProp;
                            if( !_bSearch)
                                propDblBox.GotFocus+=new EventHandler(propDblBox_GotFocus);
                            if(_bSearchResult)
                                propDblBox.ReadOnly = true;
                            if(_bSearch)
                                propDblBox.AllowOperators = true;
                            indexPanel.Controls.Add(propDblBox);

                            yPos = yPos + propDblBox.Height + _ySpacing;

                            bProp.SetPropertyControl(propDblBox);
                            break;
                        case "DATE":
                            if( !_bSearch)
                            {
                                icDateTimePicker propDT = new icDateTimePicker();
                                propDT.Format = DateTimePickerFormat.Custom;
                                // Same dd-MMM-yyyy pattern that the date validation message asks
                                // for.
                                propDT.CustomFormat = "dd-MMM-yyyy";
                                propDT.Width = _ControlWidth;
                                propDT.Location = new Point(_xControlMargin,yPos);
                                propDT.TabIndex = tabIndex;
                                if( bProp.GetIndexValue().Length >0)
                                    propDT.Text = bProp.GetIndexValue();
                                propDT.Tag = bProp;
                                propDT.GotFocus+=new EventHandler(propDT_GotFocus);
                                if(_bSearchResult)
                                    propDT.Enabled = false;
                                indexPanel.Controls.Add(propDT);

                                yPos = yPos + propDT.Height + _ySpacing;

                                bProp.SetPropertyControl(propDT);
                            }
                            else
                            {
                                icDateTimePicker propDT = new icDateTimePicker();
                                propDT.Format = DateTimePickerFormat.Custom;
                                // A single-space format shows the picker blank, so no date appears
                                // chosen; the stored value is not shown and no focus handler is
                                // attached in search mode.
                                propDT.CustomFormat = " ";
                                propDT.Width = _ControlWidth;
                                propDT.Location = new Point(_xControlMargin,yPos);
                                propDT.TabIndex = tabIndex;
                                propDT.Tag = bProp;
                                propDT.ValueChanged+=new EventHandler(dtTextBox_ValueChanged);
                                indexPanel.Controls.Add(propDT);

                                yPos = yPos + propDT.Height + _ySpacing;

                                bProp.SetPropertyControl(propDT);
                            }
                            break;
                        case "BOOLEAN":
                            ComboBox propBOOLBox = new ComboBox();
                            propBOOLBox.Width = _ControlWidth;
                            propBOOLBox.Location = new Point(_xControlMargin,yPos);
                            propBOOLBox.TabIndex = tabIndex;
                            if(_bSearch)
                            {
                                propBOOLBox.Items.Add("");
                            }
                            // Fixed TRUE/FALSE choices; focus uses the same zone-drawing handler
                            // as lookup combos.
                            propBOOLBox.Items.Add("TRUE");
                            propBOOLBox.Items.Add("FALSE");
                            propBOOLBox.DropDownStyle = ComboBoxStyle.DropDownList;
                            if( bProp.GetIndexValue().Length >0)
                                propBOOLBox.Text = bProp.GetIndexValue();
                            propBOOLBox.Tag = bProp;
                            if(!_bSearch)
                                propBOOLBox.GotFocus+=new EventHandler(propComboBox_GotFocus);
                            if(_bSearchResult)
                                propBOOLBox.Enabled = false;
                            indexPanel.Controls.Add(propBOOLBox);

                            yPos = yPos + propBOOLBox.Height + _ySpacing;

                            bProp.SetPropertyControl(propBOOLBox);
                            break;
                    }
                }
            }
            
            // Records where the next block of controls can begin.
            _yEndPos = yPos;
            logManager.Info("Controls Created");

            return tabIndex;
        }
        /// <summary>
        /// Shared by all GotFocus handlers: it finds the property through the control's Tag, has
        /// LoadFunction load the viewer's current document for the zone's document type, and then
        /// draws the zone.
        /// </summary>
        private void DrawPropertyZone(Object sender)
        {
            logManager.Info("Draw Property Zone");

            if( _bSearch)
                return;
            if( _mImageViewer == null)
                return;
            Control propControl = (Control)sender;
            IndexProperty   bProp = (IndexProperty)propControl.Tag;
            logManager.Debug("Zone for Property - " + bProp.GetPropertyName());
            int docID = _mImageViewer.GetDocumentID();
            logManager.Debug("Property of document - " + docID);
            icZone  iZone = bProp.GetZone();
            // A property without a zone uses document type 0.
            int   nDocType = 0;
            if( iZone != null)
            {
                logManager.Debug("Property Has Zone - " + iZone._ZoneID);
                nDocType = iZone._DocType;
            }
                // Loading comes before drawing so the zone is drawn on the document that was just
                // loaded.
                if( LoadFunction != null)
                    LoadFunction(docID, nDocType);

            // With no zone, DrawZone is called with null and true.
            if( iZone != null)
                _mImageViewer.DrawZone(iZone, false);
            else
                _mImageViewer.DrawZone(null, true);
        }
        /// <summary>
        /// The four focus handlers below differ only by control kind; all defer to
        /// DrawPropertyZone.
        /// </summary>
        private void propTextBox_GotFocus(object sender, EventArgs e)
        {
            DrawPropertyZone(sender);
        }
        private void propNumBox_GotFocus(object sender, EventArgs e)
        {
            DrawPropertyZone(sender);
        }
        private void propDblBox_GotFocus(object sender, EventArgs e)
        {
            DrawPropertyZone(sender);
        }

        private void propDT_GotFocus(object sender, EventArgs e)
        {
            DrawPropertyZone(sender);
        }

        /// <summary>
        /// Attached only to search-mode date pickers. The first picked date switches the blank
        /// format to dd-MMM-yyyy, and nothing here switches it back to blank.
        /// </summary>
        private void dtTextBox_ValueChanged(object sender, EventArgs e)
        {
            DateTimePicker dtPicker = (DateTimePicker) sender;
            dtPicker.Format = DateTimePickerFormat.Custom;
            dtPicker.CustomFormat = "dd-MMM-yyyy";
        }

        private void propComboBox_GotFocus(object sender, EventArgs e)
        {
            DrawPropertyZone(sender);
        }
        
        /// <summary>
        /// Linear search that returns the zone of the first property with this ID, or null when
        /// none matches.
        /// </summary>
        public icZone GetZone(int iPropID)
        {
            logManager.Info("Get Zone");
            logManager.Debug("Property Id - " + iPropID);
            int iPropCount = _mPropertyList.Count;
            for( int i=0; i<iPropCount; i++)
            {
                IndexProperty bProp = (IndexProperty)_mPropertyList[i];
                if( bProp != null)
                {
                    if( bProp.GetPropertyID() == iPropID)
                        return bProp.GetZone();
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as GetZone, returning the property's lookup instead.
        /// </summary>
        public icLookup GetLookup(int iPropID)
        {
            logManager.Info("Get Lookup");
            logManager.Debug("Property Id - " + iPropID);
            int iPropCount = _mPropertyList.Count;
            for( int i=0; i<iPropCount; i++)
            {
                IndexProperty bProp = (IndexProperty)_mPropertyList[i];
                if( bProp != null)
                {
                    if( bProp.GetPropertyID() == iPropID)
                        return bProp.GetLookup();
                }
            }
            return null;
        }

        /// <summary>
        /// Header clicks call LoadFunction with document ID 0 and type 0.
        /// </summary>
        private void headerBox_Click(object sender, EventArgs e)
        {
            if(LoadFunction != null)
                LoadFunction(0, 0);
        }

        /// <summary>
        /// Checks only DATE, INTEGER and DOUBLE values; any other type passes. On failure it
        /// returns false, and strMessage starts with a space so callers can append it after a
        /// colon.
        /// </summary>
        protected static bool ValidatePropertyValue(IndexProperty bProp, string strValue, ref string strMessage)
        {
            logManager.Info("Validate Property Value");
            logManager.Debug("Property - " + bProp.GetPropertyName());
            logManager.Debug("Value - " + strValue);
            
            strMessage = "";
            string strType = bProp.GetDataType().ToUpper();
            switch(strType)
            {
                case "DATE":
                    if( !ICUtil.IsValidDate(strValue))
                    {
                        strMessage = " Value entered for "+ bProp.GetPropertyDescription() + " has an invalid format. Requires 'dd-MMM-yyyy'. ";
                        return false;
                    }
                    break;
                case "INTEGER":
                    if( !ICUtil.IsValidInteger(strValue))
                    {
                        strMessage = " Value entered for " + bProp.GetPropertyDescription() + " is not a valid integer. ";
                        return false;
                    }
                    break;
                case "DOUBLE":
                    if( !ICUtil.IsValidDecimal(strValue))
                    {
                        strMessage = " Value entered for " + bProp.GetPropertyDescription() + " is not a valid decimal number. ";
                        return false;
                    }
                    break;
            }
            return true;
        }
        /// <summary>
        /// Returns the number of problems and appends one line per problem to strMessage, each
        /// prefixed with strObjName. Search mode always returns 0, since criteria may be blank or
        /// contain operators.
        /// </summary>
        public int ValidateIndexData(ref string strMessage, string strObjName)
        {
            logManager.Info("Validate Property Value");
            logManager.Debug("Name - " + strObjName);
            
            int     errorCount = 0;
            strMessage = "";
            if( _bSearch)
                return errorCount;
            int iPropCount = _mPropertyList.Count;
            for( int i=0; i<iPropCount; i++)
            {
                IndexProperty bProp = (IndexProperty)_mPropertyList[i];
                if( bProp == null)
                    continue;
                string strValue = bProp.GetIndexValue().Trim();
                // An empty required value counts as one error and skips the type and length checks
                // for that property.
                if( bProp.IsRequired() && strValue.Length <= 0)
                {
                    errorCount ++;
                    strMessage += strObjName + ": " + bProp.GetPropertyDescription() + " is empty.\n";
                    continue;
                }
                else
                {
                    string errorMessage = "";
                    if( !ValidatePropertyValue(bProp, strValue, ref errorMessage))
                    {
                        errorCount++;
                        strMessage += strObjName + ":" + errorMessage + "\n";
                    }
                    // Only properties stored as exactly "STRING" with a positive length are
                    // checked. A value of exactly that length passes; for example, with length 10,
                    // 11 characters is one error.
                    if( bProp.GetPropertyLength() > 0 && bProp.GetDataType() == "STRING" && strValue.Length > bProp.GetPropertyLength())
                    {
                        errorCount++;
                        strMessage += strObjName + ": Length of " + bProp.GetPropertyDescription() + " should be less than " + bProp.GetPropertyLength() + ".\n";
                    }
                }
            }
            return errorCount;
        }

        /// <summary>
        /// Turns a property's search text into an operator and a literal ready to follow a column
        /// name. It returns false with an empty message for empty text, and false with a validation
        /// message for a bad operand.
        /// </summary>
        protected static bool GetQueryValue(IndexProperty bProp, ref string strQValue, ref string strMessage)
        {
            logManager.Info("Get Query Value");
            logManager.Debug("Property - " + bProp.GetPropertyName());
            logManager.Debug("Value - " + bProp.GetIndexValue());
            
            // Single quotes are doubled for SQL literals, so O'Brien becomes O''Brien before
            // parsing.
            string strValue = bProp.GetIndexValue().Replace("'", "''");
            string strType = bProp.GetDataType().ToUpper();
            strQValue = "";
            strMessage = "";
            int iValueLength = strValue.Length;
            if( iValueLength <= 0)
                return false;
            string strCompOp = "=";
            string strActualValue = strValue;
            char firstChar = strValue[0];
            char secondChar = ' ';
            
            // For one-character text the second character stays a space, so it cannot match '=' or
            // '>'.
            if( iValueLength > 1)
            {
                secondChar = strValue[1];
            }
            char lastChar = ' ';
            lastChar = strValue[iValueLength - 1];
            // The leading character picks the operator: '=', '>', '>=', '<', '<=', '<>' and '!='
            // are stripped from the operand. '%' and '*' give a LIKE pattern, and anything else
            // defaults to LIKE.
            switch(firstChar)
            {
                // '%' keeps the text as a pattern; a trailing '*' becomes '%', so "%ab*" gives
                // "%ab%".
                case '%':
                    strCompOp = "LIKE ";
                    strActualValue = strValue;
                    if( lastChar == '*')
                    {
                        strActualValue = strActualValue.Remove(iValueLength -1);
                        strActualValue = strActualValue + "%";
                    }
                    break;
                // A leading '*' becomes '%'. With a trailing '*', "*ab*" gives "%ab*" and then
                // "%ab%". The length before the swap still indexes the last character, because the
                // swap keeps the length.
                case '*':
                    strCompOp = "LIKE ";
                    strActualValue = strValue.Substring(1);
                    strActualValue = '%'+strActualValue;
                    if( lastChar == '*')
                    {
                        strActualValue = strActualValue.Remove(iValueLength -1);
                        strActualValue = strActualValue + "%";
                    }
                    break;
                case '=' :
                    strCompOp = "= ";
                    strActualValue = strValue.Remove(0,1);
                    break;
                case '>':
                    if( secondChar == '=')
                    {
                        strCompOp = ">= ";
                        strActualValue = strValue.Remove(0,2);
                    }
                    else
                    {
                        strCompOp = "> ";
                        strActualValue = strValue.Remove(0,1);
                    }
                    break;
                case '<' :
                    if( secondChar == '=')
                    {
                        strCompOp = "<=";
                        strActualValue = strValue.Remove(0,2);
                    }
                    else if ( secondChar == '>')
                    {
                        strCompOp = "<>";
                        strActualValue = strValue.Remove(0,2);
                    }
                    else
                    {
                        strCompOp = "<";
                        strActualValue = strValue.Remove(0,1);
                    }
                    break;
                // '!' without '=' keeps the whole text, '!' included, as a LIKE operand.
                case '!':
                    if( secondChar == '=')
                    {
                        strCompOp = "<>";
                        strActualValue = strValue.Remove(0,2);
                    }
                    else 
                    {
                        strCompOp = "LIKE";
                        strActualValue = strValue;
                    }
                    break;
                // Plain text gets LIKE; a trailing '*' becomes '%', so "abc*" becomes "abc%".
                default:
                    strCompOp = "LIKE";
                    if( lastChar == '*')
                    {
                        strActualValue = strActualValue.Remove(iValueLength -1);
                        strActualValue = strActualValue + "%";
                    }
                    break;
            }
            // Validation runs on the operand alone, so "<=5" is checked as "5".
            if( !ValidatePropertyValue(bProp, strActualValue, ref strMessage))
                return false;
            switch(strType)
            {
                case "DATE":
                    // For non-text types a plain LIKE becomes equality. The '%' and '*' cases
                    // produce "LIKE " with a trailing space, which these checks do not match.
                    if( strCompOp == "LIKE")
                        strCompOp = "=";
                    // SQL databases get quoted dates; any other database type gets '#' delimiters.
                    if( DataAccess.GetDatabaseType() == "SQL")
                        strQValue = strCompOp + " '" + strActualValue + "' ";
                    else
                        strQValue = strCompOp + " #" + strActualValue + "# ";
                    break;
                case "INTEGER":
                    if( strCompOp == "LIKE")
                        strCompOp = "=";
                    strQValue = strCompOp + " " + strActualValue + " ";
                    break;
                case "DOUBLE":
                    if( strCompOp == "LIKE")
                        strCompOp = "=";
                    strQValue = strCompOp + " " + strActualValue + " ";
                    break;
                case "BOOLEAN":
                    if( strCompOp == "LIKE")
                        strCompOp = "=";
                    // The text is parsed to a boolean and written back in ICUtil's format, so the
                    // literal does not depend on how the user typed it.
                    strQValue = strCompOp + " " + ICUtil.BooleanToString(ICUtil.StringToBoolean(strActualValue)) + " ";
                    break;
                default:
                    // Text without a leading or trailing '%' and with a plain LIKE is wrapped for
                    // a contains match: "abc" gives LIKE '%abc%'.
                    if( strCompOp == "LIKE" && firstChar != '%' && lastChar != '%')
                    {
                        strActualValue = "%" + strActualValue + "%";
                    }
                    strQValue = strCompOp + " '" + strActualValue + "' ";
                    break;
            }
            logManager.Debug("Query Value - " + strQValue);
            return true;
        }
        /// <summary>
        /// Removes the controls from the last panel used by CreateControls and resets the viewer.
        /// The property list and its values are kept.
        /// </summary>
        public void Reset()
        {
            if(_controlPanel!=null)
            {
                _controlPanel.Controls.Clear();
            }
            if( _mImageViewer != null)
                _mImageViewer.Reset();
        }
        /// <summary>
        /// Builds the select, from and where parts of a search over one table and returns the
        /// number of criteria rejected, with their messages in strMessage. It also refills
        /// _SearchColumnList.
        /// </summary>
        protected int ConstructSearchSQL(string strTableName, string strKeyColumn, int iKeyValue, ref string strSelect, ref string strFrom, ref string strWhere, ref string strMessage)
        {
            logManager.Info("Construct Search SQL");
            logManager.Debug("Table Name - " + strTableName);
            logManager.Debug("Key Column Name - " + strKeyColumn);
            logManager.Debug("Key Column Value - "+ iKeyValue);
            
            _SearchColumnList.Clear();
            strMessage = "";
            strSelect = "";
            strFrom = "";
            strWhere = "";
            // A key of zero or less returns 0 with every output empty, so no search is built.
            if( iKeyValue <= 0)
                return 0;
            // The where part always starts with the key condition. For example, key DocID=7 and
            // ">5" on property 3 give where "DocID = 7 AND Column_3 > 5" and select "Column_3".
            strWhere = strWhere + " " + strKeyColumn + " = " + iKeyValue;
            int iPropCount = _mPropertyList.Count;
            int errorCount = 0;
            for( int i=0; i<iPropCount; i++)
            {
                IndexProperty bProp = (IndexProperty)_mPropertyList[i];
                if( bProp == null)
                    continue;
                string strCol = "Column_" + bProp.GetPropertyID();
                // Trimming here only decides whether a criterion exists; GetQueryValue re-reads
                // the untrimmed value itself.
                string strQValue = bProp.GetIndexValue().Replace("'", "''").Trim();
                if( strQValue.Length > 0)
                {
                    string strInnerQ = "";
                    string strErrorMessage ="";
                    if( GetQueryValue(bProp, ref strInnerQ, ref strErrorMessage))
                    {
                        if( strSelect.Length > 0)
                            strSelect = strSelect + ", ";
                        strSelect = strSelect + strCol;
                        if( strWhere.Length > 0)
                            strWhere = strWhere + " AND ";
                        strWhere = strWhere + " " + strCol + " " + strInnerQ + " ";
                        _SearchColumnList.Add(bProp.GetPropertyDescription());
                    }
                    else
                    {
                        errorCount ++;
                        strMessage += strErrorMessage + "\n";
                    }
                }
            }
            // strFrom is set only if at least one criterion was accepted, so an empty strFrom
            // means nothing to search on, even though strWhere holds the key condition.
            if( strSelect.Length > 0)
                strFrom= strTableName;
            return errorCount;
        }
        /// <summary>
        /// Describes each non-null property as a row of ID, upper-cased data type and length, all
        /// stored as strings, in list order.
        /// </summary>
        public DataTable GetSchemaTable()
        {
            DataTable dtbl = new DataTable();
            dtbl.Columns.Add("PropertyId");
            dtbl.Columns.Add("PropertyType");
            dtbl.Columns.Add("Length");
            int iPropCount = _mPropertyList.Count;
            for(int i=0; i<iPropCount; i++)
            {
                IndexProperty bProp = (IndexProperty)_mPropertyList[i];
                if( bProp == null)
                    continue;
                string strPropId = "" + bProp.GetPropertyID();
                string strPropType = "" + bProp.GetDataType().ToUpper();
                string strPropLen = "" + bProp.GetPropertyLength();
                DataRow dTblRow = dtbl.NewRow();
                dTblRow["PropertyId"] = strPropId;
                dTblRow["PropertyType"] = strPropType;
                dTblRow["Length"] = strPropLen;
                dtbl.Rows.Add(dTblRow);
            }
            return dtbl;
        }
    }
}
