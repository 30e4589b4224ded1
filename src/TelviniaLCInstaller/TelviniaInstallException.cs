using System;
using System.Configuration.Install;
using Calbevex.Software.Cdnlib.Util;

namespace Calbevex.Software.Cdnlib.Install
{
	/// <summary>
	/// An install error with its code; made with a log file, it writes itself there
	/// </summary>
	public class TelviniaInstallException : InstallException
	{
		/// <summary>
		/// inner must not be null, since its Message is read.
		/// </summary>
		public TelviniaInstallException(int code, SimpleLogFile logFile, Exception inner)
			: base(String.Format("Install error {0}: {1}", code, inner.Message), inner)
		{
			// Logging happens on construction, even if the exception is never thrown.
			if (logFile != null) logFile.WriteError("{0}", Message);
		}
	}
}
