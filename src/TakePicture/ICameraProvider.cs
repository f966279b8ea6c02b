namespace InviteGuard.TakePicture
{
	using System.Threading.Tasks;

	/// <summary>
	/// Camera provider.
	/// </summary>
	public interface ICameraProvider
	{
		/// <summary>
		/// Takes the picture async.
		/// </summary>
		/// <returns>The picture async.</returns>
		Task<CameraResult> TakePictureAsync();
	}
}
