namespace InviteGuard.BD.Model.Base
{
	/// <summary>
	/// I config.
	/// </summary>
	public interface IConfig
	{
		 /// <summary>
		 /// Folder for the database file, which DBModel names InviteGuard.db3.
		 /// </summary>
		 string DirectorioDB { get; }
	}
}
