/*
 * Version.ToString() prints all four parts, so VersionInfo.Version must be written in full
 * four-part form to match.
 */
using System.Reflection;
using Calbevex.TelveVex;
using Xunit;

namespace Calbevex.TelveVex.Tests
{
	public class VersionTests
	{
		[Fact]
		public void AssemblyCarriesVersionInfo()
		{
			Assembly assembly = typeof(Installer1).Assembly;
			Assert.Equal(VersionInfo.Version, assembly.GetName().Version.ToString());
			Assert.Equal(VersionInfo.ProductName, assembly.GetCustomAttribute<AssemblyProductAttribute>().Product);
		}
	}
}
