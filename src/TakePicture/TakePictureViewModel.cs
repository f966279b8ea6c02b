namespace InviteGuard.TakePicture
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Threading.Tasks;
	using System.Windows.Input;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	/// <summary>
	/// Attribute for the notify property changed invocator.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.TakePicture.NotifyPropertyChangedInvocatorAttribute"/> class.
		/// </summary>
		public NotifyPropertyChangedInvocatorAttribute()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.TakePicture.NotifyPropertyChangedInvocatorAttribute"/> class.
		/// </summary>
		/// <param name="parameterName">Parameter name.</param>
		public NotifyPropertyChangedInvocatorAttribute(string parameterName)
		{
			this.ParameterName = parameterName;
		}

		/// <summary>
		/// Gets the name of the parameter.
		/// </summary>
		/// <value>The name of the parameter.</value>
		public string ParameterName { get; private set; }
	}

	/// <summary>
	/// Take picture view model.
	/// </summary>
	public class TakePictureViewModel : ObservableObject
	{
		private ImageSource picture;

		/// <summary>
		/// The camera provider.
		/// </summary>
		private ICameraProvider cameraProvider;

		/// <summary>
		/// Gets or sets the picture.
		/// </summary>
		/// <value>The picture.</value>
		public ImageSource Picture
		{
			get
			{
				return this.picture;
			}

			set
			{
				// Equal values raise no PropertyChanged, so bindings are not refreshed needlessly.
				if (Equals(value, this.picture))
				{
					return;
				}

				this.picture = value;
				this.OnPropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the take picture.
		/// </summary>
		/// <value>The take picture.</value>
		public ICommand TakePicture { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.TakePicture.TakePictureViewModel"/> class.
		/// </summary>
		/// <param name="cameraProvider">Camera provider.</param>
		public TakePictureViewModel(ICameraProvider cameraProvider)
		{
			// Checked before the command exists, since executing it calls the provider.
			if (cameraProvider == null)
			{
				throw new ArgumentNullException("cameraProvider");
			}

			// The async lambda runs as a fire-and-forget action, so provider exceptions do not
			// reach whoever executes the command.
			this.TakePicture = new Command(async () => await this.TakePictureAsync());
			this.cameraProvider = cameraProvider;
		}

		/// <summary>
		/// Takes the picture async.
		/// </summary>
		/// <returns>The picture async.</returns>
		public async Task<CameraResult> TakePictureAsync()
		{
			var result = await this.cameraProvider.TakePictureAsync();

			// A null result leaves the current Picture unchanged.
			if (result != null)
			{
				this.Picture = result.Picture;
			}

			// Returned even when null, so callers must check it.
			return result;
		}
	}
}
