namespace InviteGuard.Util
{
	using System;
	using System.IO;

	/// <summary>
	/// Datos del dispositivo y de la aplicación.
	/// </summary>
	public static class DeviceMovilInfo
	{
		/// <summary>
		/// Gets the device identifier the host machine reports.
		/// </summary>
		/// <returns>El identificador del dispositivo.</returns>
		public static string getDeviceId()
		{
			// Uses the machine-id file when it exists, otherwise the machine name. The value is
			// trimmed so a trailing newline is not part of the id.
			const string archivo = "/etc/machine-id";
			return File.Exists(archivo) ? File.ReadAllText(archivo).Trim() : Environment.MachineName;
		}

		/// <summary>
		/// Gets the app version.
		/// </summary>
		/// <returns>La versión de la aplicación.</returns>
		public static string getAppVersion()
		{
			return typeof(DeviceMovilInfo).Assembly.GetName().Version.ToString();
		}
	}
}
