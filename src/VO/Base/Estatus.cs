namespace InviteGuard.VO.Base
{
	/// <summary>
	/// Estatus.
	/// </summary>
	public enum Estatus
	{
		/// <summary>
		/// Explicit values fix the integers; default(Estatus) is Inactivo.
		/// </summary>
		Inactivo = 0,
		Activo = 1
	}
}
