namespace InviteGuard.BD.Model.Base
{
	using SQLite;

	/// <summary>
	/// Base model.
	/// </summary>
	internal class BaseModel
	{
		/// <summary>
		/// The context.
		/// </summary>
		private SQLiteConnection _context;

		/// <summary>
		/// Gets the context.
		/// </summary>
		/// <value>The context.</value>
		protected SQLiteConnection Context
		{
			get
			{
				return this._context;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.Model.Base.BaseModel"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		public BaseModel(SQLiteConnection context)
		{
			// The caller owns the connection; this class only reads it and never closes it.
			this._context = context;
		}
	}
}
