/*
 * Gives each object a type tag fixed at construction and a dirty flag, which changes only through
 * MarkDirty and MarkClean.
 */
namespace ICClasses
{
	/// <summary>
	/// Summary description for icObject.
	/// </summary>
	public class icObject
	{
		private bool _ObjDirty = false;
		private string _strType = "U";
		public string GetObjType() {
			return _strType;
		}
		public icObject(string strType) {
			_strType = strType;
		}
		public bool IsDirty() {
			return _ObjDirty;
		}
		public void MarkDirty() {
			this._ObjDirty = true;
		}
		public void MarkClean() {
			this._ObjDirty = false;
		}
	}
}
