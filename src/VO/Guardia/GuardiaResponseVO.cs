/*
 * Response that wraps a single GuardiaVO alongside the code and messages inherited from
 * ResponseVO.
 */
using InviteGuard.VO.Base;

namespace InviteGuard.VO.Guardia
{
    public class GuardiaResponseVO : ResponseVO
    {
        public GuardiaVO Guardia
        {
            set; get;
        }
    }
}
