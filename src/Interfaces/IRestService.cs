namespace InviteGuard.Interfaces
{
	/// <summary>
	/// I rest service.
	/// </summary>
	public class IRestService
	{
		/// <summary>
		/// The REST URL.
		/// </summary>
		public const string RestUrl = "https://backend.example/admin/rest/";

		/// <summary>
		/// Initializes a new instance of the <see cref="IRestService"/> class.
		/// </summary>
		public IRestService()
		{
		}
	}
}
