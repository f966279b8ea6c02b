namespace InviteGuard.Util
{
	using System;
	using System.Linq;
	using System.Net.Http;
	using System.Net.NetworkInformation;
	using System.Threading.Tasks;

	/// <summary>
	/// Revisiones de la red.
	/// </summary>
	public static class RedUtil
	{
		/// <summary>
		/// Whether a network interface is up.
		/// </summary>
		/// <returns><c>true</c> si hay red.</returns>
		public static bool RedHabilitada()
		{
			// True if any interface is up, loopback included, so this does not prove internet
			// access.
			return NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up);
		}

		/// <summary>
		/// Checks that the services URL answers an HTTP GET with success.
		/// </summary>
		/// <returns><c>true</c> si la URL responde.</returns>
		/// <param name="url">URL de los servicios.</param>
		/// <param name="esUrlServicios">Si la URL es la base de los servicios.</param>
		public static async Task<bool> CheckAccesoServicios(string url, bool esUrlServicios)
		{
			try
			{
				// A timeout after 10 seconds surfaces as an exception and therefore returns false,
				// like any other network error.
				using (var cliente = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
				using (var respuesta = await cliente.GetAsync(url))
				{
					return respuesta.IsSuccessStatusCode;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
