namespace InviteGuard.Util
{
	using System;
	using System.IO;
	using System.Threading.Tasks;
	using InviteGuard.Interfaces;
	using Xamarin.Forms;

	/// <summary>
	/// Manejo de las fotos tomadas.
	/// </summary>
	public static class ImagenesUtil
	{
		/// <summary>
		/// Resizes the image through the host's image service.
		/// </summary>
		/// <param name="ruta">Ruta de la imagen.</param>
		public static void ResizeImage(string ruta)
		{
			// Throws if no IImageService is registered, since Get then returns null.
			DependencyService.Get<IImageService>().ResizeImage(ruta);
		}

		/// <summary>
		/// Gets the image as Base64.
		/// </summary>
		/// <returns>La imagen en Base64.</returns>
		/// <param name="ruta">Ruta de la imagen.</param>
		public static async Task<string> GetImagenBase64(string ruta)
		{
			// The whole file is buffered in memory before encoding. Base64 is about 4/3 the size,
			// so a 3 MB photo gives about 4 MB of text.
			using (var archivo = File.OpenRead(ruta))
			using (var memoria = new MemoryStream())
			{
				await archivo.CopyToAsync(memoria);
				return Convert.ToBase64String(memoria.ToArray());
			}
		}

		/// <summary>
		/// Deletes the image.
		/// </summary>
		/// <param name="ruta">Ruta de la imagen.</param>
		public static void DeleteImagen(string ruta)
		{
			// A missing file is ignored, so deleting twice does no harm.
			if (File.Exists(ruta))
			{
				File.Delete(ruta);
			}
		}
	}
}
