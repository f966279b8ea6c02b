/*
 * Request for an exit with an optional Clave and CodigoQR, a CasetaSalida, a comment and
 * FechaSalida. Every field is nullable, so any of them may be left unset.
 */
using System;
using InviteGuard.VO.Base;

namespace InviteGuard.VO.Invitacion
{
    public class InvitacionSalidaVO : RequestVO
    {
        public Int32? Clave
        {
            set; get;
        }

        public Int32? CasetaSalida
        {
            set; get;
        }

        public String CodigoQR
        {
            set; get;
        }

        public String ComentarioSalida
        {
            set; get;
        }

        public DateTime? FechaSalida
        {
            set; get;
        }
    }
}
