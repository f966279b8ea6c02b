namespace InviteGuard.BD
{
	using InviteGuard.Interfaces;

	/// <summary>
	/// I configuracion.
	/// </summary>
	public class IConfiguracion
	{
		/// <summary>
		/// The REST URL code.
		/// </summary>
		public static string URL_REST = "001";

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.IConfiguracion"/> class.
		/// </summary>
		public IConfiguracion()
		{
		}
	}
}
