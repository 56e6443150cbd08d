namespace ICClasses
{
	/// <summary>
	/// Summary description for Document.
	/// </summary>
	public class Document
	{
		/// <summary>
		/// Has no state or behaviour.
		/// </summary>
		public Document()
		{
		}
	}
}
