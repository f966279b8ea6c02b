namespace InviteGuard.BD.BS.Base
{
	using InviteGuard.BD.Model.Base;

	/// <summary>
	/// Base BS
	/// </summary>
	internal class BaseBS
	{
		/// <summary>
		/// Gets or sets the DB model.
		/// </summary>
		/// <value>The DB model.</value>
		public IModel DBModel { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.BS.Base.BaseBS"/> class.
		/// </summary>
		public BaseBS()
		{
			// Derived constructors call DBModel.GetContext() right after this, so it must be set
			// here.
			this.DBModel = new DBModel();
		}
	}
}
