namespace InviteGuard.TakePicture
{
	using System.Threading.Tasks;
	using Xamarin.Forms;

	/// <summary>
	/// Camera: takes the picture through the host's camera provider.
	/// </summary>
	public class Camera : ICameraProvider
	{
		/// <summary>
		/// Takes the picture async.
		/// </summary>
		/// <returns>The picture, null if none was taken.</returns>
		public Task<CameraResult> TakePictureAsync()
		{
			// The platform provider is resolved on every call. Get returns null when none is
			// registered, and this line then throws.
			return DependencyService.Get<ICameraProvider>().TakePictureAsync();
		}
	}
}
