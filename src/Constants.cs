namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// Constant values used by Box Edit
	/// </summary>
	internal class Constants
	{
		/// <summary>
		/// Box Edit per-user install type
		/// </summary>
		internal const string PerUserInstallation = "Exe";

		/// <summary>
		/// Box Edit per-machine install type
		/// </summary>
		internal const string PerMachineInstallation = "Msi";

		/// <summary>
		/// Used unless the "api/v2" configuration section has a non-empty clientId or clientSecret.
		/// </summary>
		internal const string ClientId = "YOUR_CLIENT_ID";

		internal const string ClientSecret = "YOUR_CLIENT_SECRET";
    }
}
