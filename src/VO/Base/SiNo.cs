namespace InviteGuard.VO.Base
{
	/// <summary>
	/// Si no.
	/// </summary>
	public enum SiNo
	{
		/// <summary>
		/// No is zero, so an unset SiNo reads as No.
		/// </summary>
		No = 0,
		Si = 1
	}
}
