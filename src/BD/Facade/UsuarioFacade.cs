namespace InviteGuard.BD.Facade
{
	using System;
	using InviteGuard.BD.BS;
	using InviteGuard.BD.Facade.Base;
	using InviteGuard.Util;
	using InviteGuard.VO.Guardia;

	/// <summary>
	/// Usuario facade.
	/// </summary>
	public class UsuarioFacade : BaseFacade
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.Facade.UsuarioFacade"/> class.
		/// </summary>
		public UsuarioFacade()
		{
			this.bussinesType = typeof(UsuarioBS);
		}

		/// <summary>
		/// Saves the usuario.
		/// </summary>
		/// <returns>The usuario.</returns>
		/// <param name="miVO">Mi vo.</param>
		public int SaveUsuario(GuardiaVO miVO)
		{
			try
			{
				this.OpenConnection();
				// The existence check and the create or update share one transaction.
				this.Begin();

				int resultado = ((UsuarioBS)this.bussines).SaveUsuario(miVO);

				this.Commit();
				return resultado;
			}
			catch (Exception)
			{
				// Undo any partial write before rethrowing the original exception.
				this.RollBack();
				throw;
			}
			finally
			{
				this.CloseConnection();
			}
		}

		/// <summary>
		/// Gets the usuario.
		/// </summary>
		/// <returns>The usuario.</returns>
		public GuardiaVO GetUsuario()
		{
			try
			{
				this.OpenConnection();
				return ((UsuarioBS)this.bussines).GetUsuario();
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				// Runs on success and on failure alike.
				this.CloseConnection();
			}
		}

		/// <summary>
		/// Deletes the usuario.
		/// </summary>
		/// <returns>The usuario.</returns>
		public int DeleteUsuario()
		{
			try
			{
				this.OpenConnection();
				this.Begin();

				var resultado = ((UsuarioBS)this.bussines).DeleteUsuario();

				// Commit runs only when the delete returned without throwing.
				this.Commit();
				return resultado;
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				this.CloseConnection();
			}
		}
	}
}
