using System;
using System.IO;

namespace Calbevex.Software.Cdnlib.Util
{
	/// <summary>
	/// A log file that appends one line a call, with the time and the level, and writes it out at once
	/// </summary>
	public class SimpleLogFile
	{
		private string path;

		public SimpleLogFile(string folder, string fileName)
		{
			path = Path.Combine(folder, fileName);
		}

		public void WriteInfo(string format, params object[] args)
		{
			Write("INFO", format, args);
		}

		public void WriteWarning(string format, params object[] args)
		{
			Write("WARNING", format, args);
		}

		public void WriteError(string format, params object[] args)
		{
			Write("ERROR", format, args);
		}

		/// <summary>
		/// Each line opens, appends and closes the file. The folder must already exist.
		/// </summary>
		private void Write(string level, string format, object[] args)
		{
			// String.Format throws if the format's placeholders do not match args.
			File.AppendAllText(path, String.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", DateTime.Now, level, String.Format(format, args), Environment.NewLine));
		}
	}
}
