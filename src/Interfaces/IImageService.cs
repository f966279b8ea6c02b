namespace InviteGuard.Interfaces
{
	/// <summary>
	/// Image service.
	/// </summary>
	public interface IImageService
	{
		/// <summary>
		/// Resizes the image.
		/// </summary>
		/// <param name="ruta">Ruta.</param>
		void ResizeImage(string ruta);
	}
}
