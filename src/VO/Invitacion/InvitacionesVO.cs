/*
 * Groups the regular and manual invitation lists without the ResponseVO code and messages, and
 * both lists are null until assigned.
 */
using System.Collections.Generic;

namespace InviteGuard.VO.Invitacion
{
    public class InvitacionesVO
    {
        public List<InvitacionVO> InvitacionList
        {
            set;
            get;
        }

        public List<InvitacionManualVO> InvitacionManualList
        {
            set;
            get;
        }
    }
}
