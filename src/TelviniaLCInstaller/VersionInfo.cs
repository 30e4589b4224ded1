namespace Calbevex.TelveVex
{
	/// <summary>
	/// Internal building information
	/// </summary>
	public static class VersionInfo
	{
		/// <summary>
		/// The release version
		/// </summary>
		public const string Version = "1.3.0.0";

		/// <summary>
		/// The copyright note
		/// </summary>
		public const string Copyright = "© 2015 Talvifen Calbevex Corporation. All rights reserved.";

		/// <summary>
		/// The product name
		/// </summary>
		public const string ProductName = "Calbevex® Software Licensing System";

		/// <summary>
		/// The company name
		/// </summary>
		public const string Company = "Calbevex Group";
	}
}
