/*
 * Runs Installer1 against a fresh random root folder for each test, because xUnit builds a new
 * instance per test. The constructor must set up the folders, the PATH, the environment variable
 * and the context before any test calls Install, Commit or Rollback.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Calbevex.Software.Cdnlib.Install;
using Xunit;

namespace Calbevex.TelveVex.Tests
{
	/// <summary>
	/// Runs Installer1 as a host does, on an install laid out in the temporary folder, with the stand-ins of stubs/
	/// </summary>
	public class InstallerTests
	{
		private string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private Installer1 installer = new Installer1();
		private Hashtable state = new Hashtable();

		public InstallerTests()
		{
			// The stubs folder is found five levels above the test output folder. It is put first
			// on PATH so that any command looked up there resolves to it.
			string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
			Directory.CreateDirectory(Path.Combine(root, "install"));
			// TelviniaLS sits one folder above the assembly's install folder, and
			// InstallThrowsWithItsCode deletes it to make Install fail.
			File.Copy(Path.Combine(stubs, "TelviniaLS"), Path.Combine(root, "TelviniaLS"));
			Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
			Environment.SetEnvironmentVariable("TELVINIA_SERVICES", Path.Combine(root, "services"));
			installer.Context = new InstallContext();
			// The context only names the assembly; no file is made at this path.
			installer.Context.Parameters["assemblypath"] = Path.Combine(root, "install/TelviniaLCInstaller.dll");
		}

		private string Log()
		{
			// An empty string when no log exists keeps the Contains and DoesNotContain checks from
			// throwing.
			string path = Path.Combine(root, "install/InstallLog.txt");
			return File.Exists(path) ? File.ReadAllText(path) : "";
		}

		[Fact]
		public void InstallReplacesTheOldServiceAndLogsEachCommand()
		{
			installer.Install(state);
			installer.Commit(state);
			// This second Install, with a fresh state, is what must stop and delete the service
			// that the first Install registered.
			installer.Install(new Hashtable());
			Assert.Equal("INSTALLED", state["TelviniaLS"]);
			string log = Log();
			Assert.Contains("Execute command: net stop TelviniaLS", log);
			Assert.Contains("Execute command: sc delete TelviniaLS", log);
			Assert.Contains("TelviniaLS -i", log);
			Assert.Contains("output line: TelviniaLS: service registered", log);
			Assert.Contains("output line: net: service TelviniaLS stopped", log);
			Assert.Contains("output line: sc: service TelviniaLS deleted", log);
		}

		[Fact]
		public void InstallThrowsWithItsCode()
		{
			// With TelviniaLS gone, the ERROR line comes from the exception's own constructor, and
			// the state gets no entry.
			File.Delete(Path.Combine(root, "TelviniaLS"));
			Assert.Throws<TelviniaInstallException>(() => installer.Install(state));
			Assert.Contains("ERROR Install error 1398079608", Log());
			Assert.False(state.Contains("TelviniaLS"));
			// Log() reads only install/InstallLog.txt, so the code from this second failure is
			// checked in the exception message instead.
			installer.Context.Parameters["assemblypath"] = Path.Combine(root, "TelviniaLCInstaller.dll");
			Assert.Contains("1398079610", Assert.Throws<TelviniaInstallException>(() => installer.Install(state)).Message);
		}

		[Fact]
		public void RollbackUninstallsOnlyWhatTheStateSaysIsInstalled()
		{
			installer.Rollback(new Hashtable());
			Assert.DoesNotContain("Execute command", Log());
			state["TelviniaLS"] = "INSTALLED";
			installer.Rollback(state);
			Assert.Contains("Execute command: net stop TelviniaLS", Log());
			Assert.Contains("Execute command: sc delete TelviniaLS", Log());
			// Rollback(null) must log a warning and return normally, since no Assert.Throws
			// surrounds it.
			installer.Rollback(null);
			Assert.Contains("WARNING Uninstall of service 'TelviniaLS' failed", Log());
		}
	}
}
