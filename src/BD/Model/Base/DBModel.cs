namespace InviteGuard.BD.Model.Base
{
	using System.IO;
	using InviteGuard.BD.BS.Base;
	using InviteGuard.BD.Entity;
	using SQLite;
	using Xamarin.Forms;

	/// <summary>
	/// DB model.
	/// </summary>
	internal class DBModel : IModel
	{
		/// <summary>
		/// The context.
		/// </summary>
		private SQLiteConnection _context;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.Model.Base.DBModel"/> class.
		/// </summary>
		public DBModel()
		{
			// A platform must register IConfig with DependencyService to supply the folder.
			var config = DependencyService.Get<IConfig>();
			// The true argument makes sqlite-net store DateTime values as ticks.
			_context = new SQLiteConnection(Path.Combine(config.DirectorioDB, "InviteGuard.db3"), true);
			// CreateTable creates missing tables and adds new columns, so it is safe on every
			// start.
			_context.CreateTable<Configuracion>();
			_context.CreateTable<Usuario>();
		}

		/// <summary>
		/// Establece el contexto de la transaccion.
		/// </summary>
		/// <returns>The context.</returns>
		public SQLiteConnection GetContext()
		{
			return _context;
		}

		/// <summary>
		/// Opens the connection.
		/// </summary>
		public void OpenConnection()
		{
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public void CloseConnection()
		{
			// After Dispose this instance cannot run queries; a new DBModel is needed.
			_context.Close();
			_context.Dispose();
		}

		/// <summary>
		/// Se inicia un contexto global de la conexion
		/// para estudiar el rollback que se haya realizado
		/// bajo las ordenes que lo mande el BL
		/// Begin este comando.
		/// </summary>
		public void Begin()
		{
			// The guard lets nested Begin calls share one transaction.
			if (!_context.IsInTransaction)
			{
				_context.BeginTransaction();
			}
		}

		/// <summary>
		/// Commit cambios en la db.
		/// </summary>
		public void Commit()
		{
			// With no open transaction this does nothing.
			if (_context.IsInTransaction)
			{
				_context.Commit();
			}
		}

		/// <summary>
		/// Rollback cambios en la bd.
		/// </summary>
		public void RollBack()
		{
			if (_context.IsInTransaction)
			{
				_context.Rollback();
			}
		}
	}
}
