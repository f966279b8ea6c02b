namespace InviteGuard.Interfaces
{
	/// <summary>
	/// Esperar una tarea y recibir una respuesta.
	/// </summary>
	public interface IWaiting
	{
		/// <summary>
		/// Show this instance.
		/// </summary>
		void Show();

		/// <summary>
		/// Show the specified msg.
		/// </summary>
		/// <param name="msg">Message.</param>
		void Show(string msg);

		/// <summary>
		/// Hide this instance.
		/// </summary>
		void Hide();
	}
}
