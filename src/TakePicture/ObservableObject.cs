namespace InviteGuard.TakePicture
{
	using System.ComponentModel;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Observable object.
	/// </summary>
	public class ObservableObject : INotifyPropertyChanged
	{
		/// <summary>
		/// Occurs when a property changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the property changed event.
		/// </summary>
		/// <param name="propertyName">Property name.</param>
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// CallerMemberName fills in the calling property's name, so setters can call this with
			// no argument. The null-conditional skips raising the event when nobody has
			// subscribed.
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
