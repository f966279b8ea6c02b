namespace InviteGuard.BD.BS.Base
{
	using SQLite;

	/// <summary>
	/// Database model.
	/// </summary>
	internal interface IModel
	{
		/// <summary>
		/// Sets the context.
		/// </summary>
		/// <returns>The  context.</returns>
		SQLiteConnection GetContext();

		/// <summary>
		/// Opens the connection.
		/// </summary>
		void OpenConnection();

		/// <summary>
		/// Closes the connection.
		/// </summary>
		void CloseConnection();

		/// <summary>
		/// Se inicia un contexto global de la conexion
		/// para estudiar el rollback que se haya realizado
		/// bajo las ordenes que lo mande el BL
		/// Begin este comando.
		/// </summary>
		void Begin();

		/// <summary>
		/// Commit este instancia.
		/// </summary>
		void Commit();

		/// <summary>
		/// Rollback this instance.
		/// </summary>
		void RollBack();
	}
}
