namespace InviteGuard.VO.Invitacion
{
	using Base;

	/// <summary>
	/// Tipo invitacion.
	/// </summary>
	public enum TipoInvitacion
	{
		/// <summary>
		/// Numbering starts at 1, so default(TipoInvitacion) is 0 and matches no member.
		/// </summary>
		Visita = 1,
		Invitacion = 2
	}

	/// <summary>
	/// Estatus invitacion.
	/// </summary>
	public enum EstatusInvitacion
	{
		Generada = 0,
		Autorizada = 1,
		Rechazada = 2,
		Cancelada = 9
	}

	/// <summary>
	/// Estatus entrada salida.
	/// </summary>
	public enum EstatusSalidaInvitacion
	{
		Pendiente = 0,
		Autorizada = 1,
		AutorizadaManual = 2
	}
}
