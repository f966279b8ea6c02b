namespace InviteGuard.VO.Guardia
{
	/// <summary>
	/// Guardia caseta tipo.
	/// </summary>
	public enum GuardiaCasetaTipo
	{
		/// <summary>
		/// Numbering starts at one, so default(GuardiaCasetaTipo) matches no member.
		/// </summary>
		Entrada = 1,
		Salida = 2
	}
}
