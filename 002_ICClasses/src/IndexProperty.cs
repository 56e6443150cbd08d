/*
 * Holds one index property's definition, taken from its constructor arguments, together with the
 * value entered for it. The value can be set directly or taken from a bound form control: once
 * SetPropertyControl binds a control, GetIndexValue reads that control's Text. The zone and lookup
 * may be null, and column validity starts true until SetColumnValidity changes it.
 */
using System.Windows;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;
using log4net;

namespace ICClasses
{
	public class IndexProperty
	{
		private int     _ObjTypeID = 0;
		private int     _ClassDetailID = 0;
		private int		_PropertyID = 0;
		private bool    _IsPreIndex = false;
		private bool    _IsRequired = false;
		private int		_PropertyOrder = 0;
		private int     _PropertyLength = 0;
		private bool    _IsBatchProperty = false;
		private bool	_HasValidColumn = true;
		private string	_PropertyDesc = "";
		private string  _DataType = "";
		private string	_PropertyName = "";
		private string	_IndexValue = "";
		/// <summary>
		/// Bound form control; while it is non-null it is the source of the index value.
		/// </summary>
		private Control _PropControl = null;
		private icZone  _icZone = null; //can be null
		private icLookup _icLookup = null; //can be null

		/// <summary>
		/// The index value, control and column validity are not set here and keep their defaults of
		/// "", null and true.
		/// </summary>
		public IndexProperty(int inObjTypeID, int inDetailID, int inPropID, int inOrder, bool inPreIndex, 
								bool inRequired, icZone inZone, string inPropDesc, string inDataType, int inLength, 
								icLookup inLookup, bool inBatchProp, string strPropName)
		{
            _ObjTypeID = inObjTypeID;
			_ClassDetailID = inDetailID;	
            _PropertyID = inPropID;
			_PropertyOrder   = inOrder;
			_IsPreIndex = inPreIndex;
			_IsRequired = inRequired;
			_icZone  = inZone;
			_PropertyDesc = inPropDesc;
			_DataType = inDataType;
			_PropertyLength = inLength;
			_icLookup = inLookup;
			_IsBatchProperty = inBatchProp;
			_PropertyName = strPropName;
		}

		public int GetObjectTypeID()
		{ return _ObjTypeID; }

		public int GetClassDetailID()
		{ return _ClassDetailID; }

		public int GetPropertyID()
		{ return _PropertyID; }

		public string GetPropertyName()
		{ return _PropertyName; }

		public icZone GetZone()
		{ return _icZone; }
			
		public int GetPropertyOrder()
		{ return _PropertyOrder; }

		public int GetPropertyLength()
		{ return _PropertyLength; }

		public icLookup GetLookup()
		{ return _icLookup; }

		public bool IsBatchProperty()
		{ return _IsBatchProperty; }

		public string GetPropertyDescription()
		{ return _PropertyDesc; }

		public string GetDataType()
		{ return _DataType; }

		public bool IsPreIndex()
		{ return _IsPreIndex; }

		public bool IsRequired()
		{ return _IsRequired; }

		public bool GetColumnValidity()
		{ return _HasValidColumn; }

		public Control GetPropertyControl()
		{ return _PropControl; }

		public void SetZone(icZone inZone)
		{ _icZone = inZone; }

		public void SetLookup(icLookup inLookup)
		{ _icLookup = inLookup; }

		public void SetOrder(int inOrder)
		{ _PropertyOrder = inOrder; }

		public void SetRequired(bool bRequired)
		{
			_IsRequired = bRequired;
		}

		public void SetIndexValue(string inValue)
		{ _IndexValue = inValue; }

		public void SetColumnValidity(bool bValid)
		{
			_HasValidColumn = bValid;
		}

		public void SetPropertyControl(Control formControl)
		{ _PropControl = formControl; }

		/// <summary>
		/// Copies the control's current Text into _IndexValue before returning it, so a value from
		/// SetIndexValue is replaced at the next read while a control is bound; with no control the
		/// stored value is returned.
		/// </summary>
		public string GetIndexValue()
		{
			if(_PropControl != null)
			{
				_IndexValue = _PropControl.Text;
			}
			return _IndexValue;
		}
	}
}
