namespace InviteGuard.BD.Entity
{
	using SQLite;

	/// <summary>
	/// Configuracion.
	/// </summary>
	public class Configuracion
	{
		/// <summary>
		/// SQLite assigns clave on insert, and the model reads it back.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int clave { get; set; }

		/// <summary>
		/// codigo is the key the model searches by.
		/// </summary>
		public string codigo { get; set; }

		public string valor { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.Entity.Configuracion"/> class.
		/// </summary>
		public Configuracion()
		{
		}
	}
}
