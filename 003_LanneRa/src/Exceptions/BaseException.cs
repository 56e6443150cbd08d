/*
 * Application exception base that records a source text and a numeric code, and logs itself at
 * error level when it is constructed. Every constructor leads into the four-argument one. The
 * static helpers turn a message and its chain of inner exceptions into readable text.
 */
using System;
using System.Text;
using log4net;
using System.Reflection;

namespace LanneRa.Exceptions 
{

	/// <summary>
	/// Summary description for BaseException.
	/// </summary>
	public class BaseException : ApplicationException 
	{
		private static readonly ILog _logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private int m_nCode;

		/// <summary>
		/// The null here binds to the (string, Exception) overload, so Source keeps its default and
		/// Code becomes 0.
		/// </summary>
		public BaseException(string sMessage) : this(sMessage, null)
		{
		}
		
		public BaseException(object oSource, string sMessage) : this(oSource, 0, sMessage)
		{
		}

		public BaseException(string sMessage, Exception oInnerException):this(null, 0 , sMessage, oInnerException)
		{
		}

		public BaseException(object oSource, int nCode, string sMessage) : this(oSource,nCode,sMessage,null)
		{
		}

		/// <summary>
		/// Source is overwritten only for a non-null source, using its ToString text; a Type passed
		/// as GetType() gives the full type name. The error is logged here, so each construction
		/// writes one log entry, whether or not the exception is ever thrown.
		/// </summary>
		public BaseException(object oSource, int nCode, string sMessage, Exception oInnerException) : base(sMessage, oInnerException)
		{
			if (oSource != null)
				Source = oSource.ToString();
			Code = nCode;
			_logManager.Error(sMessage, oInnerException);
		}

		public static string Format(object oSource, int nCode, string sMessage, Exception oInnerException)
		{
			StringBuilder oFormatter = new StringBuilder();
			string sDetailedMessage = null;
			

				sDetailedMessage = BuildErrorStack(oInnerException);

			oFormatter.Append("Exception Summary \n")
				.Append("-------------------------------\n")
				.Append(DateTime.Now.ToShortDateString()).Append(":").Append(DateTime.Now.ToShortTimeString()).Append(" - ")
				.Append(sMessage).Append("\n\n")
				.Append(sDetailedMessage);
			return oFormatter.ToString();
		}

		private static string BuildErrorStack(Exception oChainedException)
		{
			string sMessage = null;
			StringBuilder oFormatter = new StringBuilder();
			int nCounter = 1;
			
			Exception oSaveExcpetion = null;

			if (oChainedException != null)
			{
				oFormatter.Append("Error Stack \n")
					.Append("------------------------\n");
				
				oSaveExcpetion = oChainedException;

				// Numbers the messages from the outermost inward: an exception wrapping B gives
				// "1) " plus its own message, then "2) " plus B's message. Only the outermost
				// exception's stack trace follows.
				while (oSaveExcpetion != null)
				{
					oFormatter.Append(nCounter).Append(") ").Append(oSaveExcpetion.Message).Append("\n");
					oSaveExcpetion = oSaveExcpetion.InnerException;
					++nCounter;	
				}
				oFormatter.Append("\n").Append("----------------------\n")
					.Append("Call Stack\n")
					.Append(oChainedException.StackTrace);
			
				sMessage = oFormatter.ToString();
			}
			else
				sMessage = "exception was not chained";
			return sMessage;
		}

		public int Code
		{
			get{return m_nCode;}
			set{m_nCode = value;}
		}

	}
}
