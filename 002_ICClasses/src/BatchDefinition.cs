namespace ICClasses
{
	/// <summary>
	/// Summary description for BatchDefinition.
	/// </summary>
	public class BatchDefinition
	{
		/// <summary>
		/// Has no state or behaviour.
		/// </summary>
		public BatchDefinition()
		{
		}
	}
}
