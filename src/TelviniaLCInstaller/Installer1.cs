/*
 * Registers a Windows service during installer runs by calling command-line tools. Install works
 * out a base directory from the installer assembly's path, removes any existing service of the
 * same name with "net stop" and "sc delete", runs the service executable with "-i", and records a
 * marker in the saved state. Rollback reads that marker and repeats the stop-and-delete sequence
 * only when the marker is present. Every external command goes through ExecuteProcess, which
 * captures standard output and writes its non-blank lines to the install log.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using Calbevex.Software.Cdnlib.Install;
using Calbevex.Software.Cdnlib.Util;

namespace Calbevex.TelveVex
{
	[RunInstaller(true)]
	public class Installer1 : System.Configuration.Install.Installer
	{
		private const string TelviniaLS = "TelviniaLS";
		/// <summary>
		/// Stored under the TelviniaLS key by Install and compared against in Rollback.
		/// </summary>
		private const string INSTALLED = "INSTALLED";

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		public Installer1()
		{
			InitializeComponent();
		}

		public override void Install(System.Collections.IDictionary stateSaver)
		{
            SimpleLogFile logFile = null;

			try
			{
				// Extract install path from context parameters
				string assemblyPath = Path.GetDirectoryName(Context.Parameters["assemblypath"]);
				// The assembly directory must contain "install" in any case. For
				// "C:\App\Install\bin", installPath becomes "C:\App\", so the log goes to
				// "C:\App\install" and the service executable is "C:\App\TelviniaLS". Without a
				// match, n is -1 and Substring throws.
				int n = assemblyPath.ToLower().IndexOf("install");
				string installPath = assemblyPath.Substring(0, n);

				base.Install(stateSaver);

                logFile = new SimpleLogFile(installPath + "install", "InstallLog.txt");

                InstallService(TelviniaLS, installPath + TelviniaLS, logFile, stateSaver);

				// Added only after InstallService returns, so Rollback removes the service only if
				// the "-i" step finished.
				stateSaver.Add(TelviniaLS, INSTALLED);
			}
			catch (TelviniaInstallException)
			{
				throw;
			}
			catch (InstallException ie)
			{
				new TelviniaInstallException(1398079609,logFile,ie);
				throw;
			}
			catch (Exception e)
			{
				throw new TelviniaInstallException(1398079610, logFile, e);
			}
		}

		private void StopService(string serviceName, SimpleLogFile logFile)
		{
			this.ExecuteProcess("net", String.Format("stop {0}", serviceName), logFile, false);
		}

		private void InstallService(string serviceName, string filepath, SimpleLogFile logFile, IDictionary stateSaver)
		{
			// The removal steps pass throwOnFailure false, so an absent service does not stop the
			// install. The "-i" run passes true, so its failure propagates.
			this.UninstallService(serviceName, logFile);
			this.ExecuteProcess(filepath, "-i", logFile, true);
		}

		private void UninstallService(string serviceName, SimpleLogFile logFile)
		{
			this.StopService(serviceName, logFile);
			this.ExecuteProcess("sc", String.Format("delete {0}",serviceName), logFile, false);
		}

		string[] ExecuteProcess(string programToExecute, string commandLineArguments, SimpleLogFile logFile, bool throwOnFailure)
		{
			string[] result;

			try
			{
				if (logFile != null) logFile.WriteInfo("Execute command: {0} {1}", programToExecute, commandLineArguments);

				ProcessStartInfo procstartinfo = new ProcessStartInfo();
				procstartinfo.UseShellExecute = false;
				procstartinfo.RedirectStandardOutput = true;
				procstartinfo.FileName = programToExecute;
				procstartinfo.Arguments = commandLineArguments;
				procstartinfo.WindowStyle = ProcessWindowStyle.Hidden;
			
				Process proc =  Process.Start(procstartinfo);

				try
				{
					// Reading all output before WaitForExit keeps the child from blocking on a
					// full output pipe.
					string outputStr = proc.StandardOutput.ReadToEnd();
					proc.WaitForExit();
					result = outputStr.Split('\n');
				}
				finally
				{
					if (proc != null) proc.Dispose();
				}
				if (logFile != null)
				{
					foreach (string l in result)
					{
						// Split on '\n' leaves a trailing '\r' on each line, and Trim removes it
						// so carriage-return-only lines count as blank.
						if (l.Trim() == "")
						{
							continue;
						}
						logFile.WriteInfo("output line: {0}", l);
					}
				}
			}
			catch (Exception e)
			{
				TelviniaInstallException ie = new TelviniaInstallException(1398079608, logFile, e);
				if (throwOnFailure)
				{
					throw ie;
				}
				// A null result tells the caller the command failed without an exception being
				// thrown.
				result = null;
			}

			return result;
		}

		public override void Commit(System.Collections.IDictionary savedState)
		{
			base.Commit(savedState);
		}

		public override void Rollback(System.Collections.IDictionary savedState)
		{
			SimpleLogFile logFile = null;

			try
			{
				// Extract install path from context parameters
				string assemblyPath = Path.GetDirectoryName(Context.Parameters["assemblypath"]);
				int n = assemblyPath.ToLower().IndexOf("install");
				string installPath = assemblyPath.Substring(0, n);

				base.Rollback(savedState);

                logFile = new SimpleLogFile(installPath + "install", "InstallLog.txt");
				string state = (string)savedState[TelviniaLS];

				if ((state != null) && (state.Equals(INSTALLED)))
				{
                    this.UninstallService(TelviniaLS, logFile);
				}
			}
			catch (Exception e)
			{
                // Rollback logs errors as a warning and does not rethrow. If the failure happened
                // before the log was created, nothing is recorded.
                if(logFile != null) logFile.WriteWarning("Uninstall of service '{0}' failed: {1}",TelviniaLS,e.Message);
			}
		}
	}
}
