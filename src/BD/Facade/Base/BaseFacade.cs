namespace InviteGuard.BD.Facade.Base
{
	using System;
	using InviteGuard.BD.BS.Base;

	/// <summary>
	/// Base facade.
	/// </summary>
	public class BaseFacade
	{
		/// <summary>
		/// The bussines.
		/// </summary>
		internal BaseBS bussines;

		/// <summary>
		/// The bussines type.
		/// </summary>
		internal Type bussinesType;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.Facade.Base.BaseFacade"/> class.
		/// </summary>
		public BaseFacade()
		{
		}

		/// <summary>
		/// Opens the connection.
		/// </summary>
		protected void OpenConnection()
		{
			try
			{
				// When a business type is set, each open creates a fresh instance through its
				// parameterless constructor. Otherwise the existing bussines is reused and must
				// already be assigned.
				if (this.bussinesType != null)
				{
					this.bussines = (BaseBS)Activator.CreateInstance(this.bussinesType);
				}

				if (this.bussines.DBModel != null)
				{
					this.bussines.DBModel.OpenConnection();
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Begins the bussines.
		/// </summary>
		protected void Begin()
		{
			try
			{
				if (this.bussines.DBModel != null)
				{
					this.bussines.DBModel.Begin();
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Rollbacks the bussines.
		/// </summary>
		protected void RollBack()
		{
			try
			{
				// Errors here are swallowed, so a failed rollback never replaces the exception the
				// caller is already handling.
				if (this.bussines.DBModel != null)
				{
					this.bussines.DBModel.RollBack();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Commits the bussines.
		/// </summary>
		protected void Commit()
		{
			try
			{
				if (this.bussines.DBModel != null)
				{
					this.bussines.DBModel.Commit();
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		protected void CloseConnection()
		{
			try
			{
				// Close errors are swallowed too, so a close inside cleanup cannot raise a second
				// exception.
				if (this.bussines.DBModel != null)
				{
					this.bussines.DBModel.CloseConnection();
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
