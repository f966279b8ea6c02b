namespace InviteGuard.Util
{
	using System.Threading.Tasks;
	using InviteGuard.TakePicture;
	using Xamarin.Forms;

	/// <summary>
	/// Permisos del dispositivo.
	/// </summary>
	public static class Permisos
	{
		/// <summary>
		/// Whether the host gives the app a camera.
		/// </summary>
		/// <returns><c>true</c> si hay permiso de cámara.</returns>
		public static Task<bool> TienePermisoCamara()
		{
			// Only checks that a camera provider is registered. No permission is requested, and
			// the task is already complete.
			return Task.FromResult(DependencyService.Get<ICameraProvider>() != null);
		}
	}
}
