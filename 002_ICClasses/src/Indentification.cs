namespace ICClasses
{
	/// <summary>
	/// Summary description for Indentification.
	/// </summary>
	public class Indentification
	{
		/// <summary>
		/// Has no state or behaviour.
		/// </summary>
		public Indentification()
		{
		}
	}
}
