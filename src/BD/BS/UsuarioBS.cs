namespace InviteGuard.BD.BS
{
	using InviteGuard.BD.BS.Base;
	using InviteGuard.BD.Model;
	using InviteGuard.VO.Guardia;

	/// <summary>
	/// Usuario.
	/// </summary>
	internal class UsuarioBS : BaseBS
	{
		/// <summary>
		/// Modelo de la entidad.
		/// </summary>
		private UsuarioModel Model;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.BS.UsuarioBS"/> class.
		/// </summary>
		public UsuarioBS() : base()
		{
			// Uses the base connection, so facade transactions cover this model's writes.
			this.Model = new UsuarioModel(DBModel.GetContext());
		}

		/// <summary>
		/// Saves the usuario.
		/// </summary>
		/// <returns>The usuario.</returns>
		/// <param name="miVO">Mi vo.</param>
		public int SaveUsuario(GuardiaVO miVO)
		{
			// Any existing usuario row is updated, whatever miVO holds, so only one row is kept.
			if (this.Model.GetUsuario() == null)
			{
				return this.Model.CreateUsuario(miVO);
			}
			else
			{
				return this.Model.UpdateUsuario(miVO);
			}
		}

		/// <summary>
		/// Gets the usuario.
		/// </summary>
		/// <returns>The usuario.</returns>
		public GuardiaVO GetUsuario()
		{
			return this.Model.GetUsuario();
		}

		/// <summary>
		/// Deletes the usuario.
		/// </summary>
		/// <returns>The usuario.</returns>
		public int DeleteUsuario()
		{
			return this.Model.DeleteUsuario();
		}
	}
}
