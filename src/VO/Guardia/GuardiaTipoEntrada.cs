namespace InviteGuard.VO.Guardia
{
	/// <summary>
	/// Guardia tipo de entrada.
	/// </summary>
	public enum GuardiaTipoEntrada
	{
		/// <summary>
		/// Numbering starts at one, so default(GuardiaTipoEntrada) matches no member.
		/// </summary>
		Entrada = 1,
		Salida = 2
	}
}
