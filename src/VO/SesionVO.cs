/*
 * Session object whose only content is a GuardiaVO, on top of the empty BaseVO.
 */
using InviteGuard.VO.Base;
using InviteGuard.VO.Guardia;

namespace InviteGuard.VO
{
    public class SesionVO : BaseVO
    {
        public GuardiaVO Guardia
        {
            set; get;
        }
    }
}
