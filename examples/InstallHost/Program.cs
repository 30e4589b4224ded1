// Stands in for InstallUtil.exe: runs the installers of an installed TelviniaLCInstaller.dll as a Windows installer host does.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

namespace Calbevex.TelveVex.InstallHost
{
	/// <summary>
	/// Loads the assembly named by the first argument and runs each exported type marked
	/// RunInstaller(true) as an installer. Each installer gets a fresh context holding the absolute
	/// assembly path, and its own state dictionary shared by Install, Commit and Rollback. A failed
	/// Install prints its message, rolls back with that same state, and exits with 1. Installers
	/// already committed stay committed, and later ones never run.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string assemblyPath = Path.GetFullPath(args[0]);
			foreach (Type type in Assembly.LoadFrom(assemblyPath).GetExportedTypes())
			{
				RunInstallerAttribute attribute = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
				if (attribute == null || !attribute.RunInstaller)
				{
					continue;
				}
				Installer installer = (Installer)Activator.CreateInstance(type);
				installer.Context = new InstallContext();
				installer.Context.Parameters["assemblypath"] = assemblyPath;
				IDictionary state = new Hashtable();
				try
				{
					installer.Install(state);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
					installer.Rollback(state);
					return 1;
				}
				installer.Commit(state);
			}
			return 0;
		}
	}
}
