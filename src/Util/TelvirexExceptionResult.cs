namespace InviteGuard.Util
{
	/// <summary>
	/// Telvirex exception result.
	/// </summary>
	public enum TelvirexExceptionResult
	{
		/// <summary>
		/// Success is zero and every error value is negative.
		/// </summary>
		Exito = 0,
		ErrorControlado = -1,
		ErrorFormulario = -2
	}
}
