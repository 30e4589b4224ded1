using System.Reflection;
using Calbevex.TelveVex;

[assembly: AssemblyVersion(VersionInfo.Version)]
[assembly: AssemblyFileVersion(VersionInfo.Version)]
[assembly: AssemblyProduct(VersionInfo.ProductName)]
[assembly: AssemblyCompany(VersionInfo.Company)]
[assembly: AssemblyCopyright(VersionInfo.Copyright)]
