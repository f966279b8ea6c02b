namespace InviteGuard.BD.Model
{
	using System.Linq;
	using InviteGuard.BD.Entity;
	using InviteGuard.BD.Model.Base;
	using InviteGuard.Util;
	using InviteGuard.VO.Guardia;
	using SQLite;

	/// <summary>
	/// Usuario model.
	/// </summary>
	internal class UsuarioModel : BaseModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.Model.UsuarioModel"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		public UsuarioModel(SQLiteConnection context) : base(context)
		{
		}

		/// <summary>
		/// Gets the usuario.
		/// </summary>
		/// <returns>The usuario.</returns>
		public GuardiaVO GetUsuario()
		{
			// Null means the table holds no user row, and callers must handle that.
			GuardiaVO miVO = null;

			// Only the first row is read, so the table is treated as holding a single stored user.
			var miEntity = this.Context.Table<Usuario>().FirstOrDefault();

			if (miEntity != null)
			{
				miVO = new GuardiaVO();
				miVO.Clave = miEntity.clave;
				miVO.Usuario = miEntity.usuario;
				miVO.Contrasenia = miEntity.contrasenia;
			}

			return miVO;
		}

		/// <summary>
		/// Creates the usuario.
		/// </summary>
		/// <returns>The usuario.</returns>
		/// <param name="miVO">Mi vo.</param>
		public int CreateUsuario(GuardiaVO miVO)
		{
			var miEntity = new Usuario();
			miEntity.usuario = miVO.Usuario;
			miEntity.contrasenia = miVO.Contrasenia;

			// Clave is read only after Insert, which fills it in when the key is auto-incremented.
			this.Context.Insert(miEntity);
			return miEntity.clave;
		}

		/// <summary>
		/// Updates the usuario.
		/// </summary>
		/// <returns>The usuario.</returns>
		/// <param name="miVO">Mi vo.</param>
		public int UpdateUsuario(GuardiaVO miVO)
		{
			// Edits whichever row comes first. The VO's Clave is not used to pick the row.
			var miEntity = this.Context.Table<Usuario>().FirstOrDefault();

			if (miEntity == null)
			{
				throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, "No se encuentra el usuario a editar.");
			}

			miEntity.usuario = miVO.Usuario;
			miEntity.contrasenia = miVO.Contrasenia;

			this.Context.Update(miEntity);

			return miEntity.clave;
		}

		/// <summary>
		/// Deletes the usuario.
		/// </summary>
		/// <returns>The usuario.</returns>
		public int DeleteUsuario()
		{
			var miEntity = this.Context.Table<Usuario>().FirstOrDefault();

			if (miEntity == null)
			{
				throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, "No se encuentra el usuario a eliminar.");
			}

			// The key is copied before Delete so it can still be returned afterward.
			var clave = miEntity.clave;

			this.Context.Delete(miEntity);

			return clave;
		}
	}
}
