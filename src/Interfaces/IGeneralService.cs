namespace InviteGuard.Interfaces
{
	/// <summary>
	/// I general service.
	/// </summary>
	public interface IGeneralService
	{
		/// <summary>
		/// Gets the name of the package family.
		/// </summary>
		/// <value>The name of the package family.</value>
		string PackageFamilyName { get; }
	}
}
