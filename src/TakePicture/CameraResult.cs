namespace InviteGuard.TakePicture
{
	using Xamarin.Forms;

	/// <summary>
	/// Camera result.
	/// </summary>
	public class CameraResult
	{
		/// <summary>
		/// Gets or sets the picture.
		/// </summary>
		/// <value>The picture.</value>
		public ImageSource Picture { get; set; }

		/// <summary>
		/// Gets or sets the file path.
		/// </summary>
		/// <value>The file path.</value>
		public string FilePath { get; set; }
	}
}
