namespace InviteGuard.BD.Entity
{
	using SQLite;

	/// <summary>
	/// Usuario.
	/// </summary>
	public class Usuario
	{
		/// <summary>
		/// SQLite assigns clave on insert through AutoIncrement.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int clave { get; set; }

		public string usuario { get; set; }

		public string contrasenia { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.Entity.Usuario"/> class.
		/// </summary>
		public Usuario()
		{
		}
	}
}
