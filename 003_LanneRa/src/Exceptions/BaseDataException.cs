/*
 * Data-layer exception type with no members of its own. Each constructor passes its arguments
 * unchanged to the matching BaseException constructor, so source, code and logging work as they do
 * there.
 */
using System;
using log4net;

namespace LanneRa.Exceptions 
{
	/// <summary>
	/// Summary description for BaseDataException.
	/// </summary>
	public class BaseDataException : BaseException
	{



		public BaseDataException(string sMessage) : base(sMessage)
		{
		} 
		
		public BaseDataException(object oSource, string sMessage) : base(oSource, sMessage)
		{
		}

		public BaseDataException(string sMessage, Exception oInnerException) : base(sMessage, oInnerException)
		{
		}

		public BaseDataException(object oSource, int nCode, string sMessage) :
			base(oSource,nCode,sMessage)
		{
		}

		public BaseDataException(object oSource, int nCode, string sMessage, Exception oInnerException) :
			base(oSource,nCode,sMessage,oInnerException)
		{
		}
	}
}
