using System;
using LanneRa.Exceptions;

namespace ICClasses.Exceptions
{
    /// <summary>
    /// Raised when the configuration cannot be read or saved.
    /// </summary>
    public class ConfiguratorException : BaseException
    {
        public ConfiguratorException(object oSource, int nCode, string sMessage, Exception oInnerException)
            : base(oSource, nCode, sMessage, oInnerException)
        {
        }
    }
}
