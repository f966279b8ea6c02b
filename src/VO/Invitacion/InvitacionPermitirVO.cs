/*
 * Request that pairs a CodigoQR with an optional CasetaVisita and a list of photo strings.
 * FotoList is null until assigned.
 */
using System;
using System.Collections.Generic;

using InviteGuard.VO.Base;

namespace InviteGuard.VO.Invitacion
{
    public class InvitacionPermitirVO : RequestVO
    {
        public Int32? CasetaVisita
        {
            set; get;
        }

        public String CodigoQR
        {
            set; get;
        }

        public List<String> FotoList
        {
            set; get;
        }
    }
}
