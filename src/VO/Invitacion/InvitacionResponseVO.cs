/*
 * Response that can return one InvitacionVO, the Pendientes and Atendidas counts, and separate
 * lists of regular and manual invitations, on top of the ResponseVO code and messages.
 */
using System.Collections.Generic;

using InviteGuard.VO.Base;

namespace InviteGuard.VO.Invitacion
{
    public class InvitacionResponseVO : ResponseVO
    {
        public InvitacionVO Invitacion
        {
            set; get;
        }

        /// <summary>
        /// Both counts are plain ints that read 0 when not set, and nothing here ties them to the
        /// list sizes.
        /// </summary>
        public int Pendientes
        {
            set; get;
        }

        public int Atendidas
        {
            set; get;
        }

        public List<InvitacionVO> InvitacionList
        {
            set; get;
        }

        public List<InvitacionManualVO> InvitacionManualList
        {
            set; get;
        }
    }
}
