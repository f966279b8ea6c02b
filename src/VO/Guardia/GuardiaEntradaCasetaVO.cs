/*
 * Request that carries the inherited Usuario and Contrasenia plus an optional Caseta and
 * GuardiaTipoEntrada, both null unless set.
 */
using InviteGuard.VO.Base;

namespace InviteGuard.VO.Guardia
{
    public class GuardiaEntradaCasetaVO : RequestVO
    {
        public int? Caseta
        {
            set; get;
        }

        public GuardiaTipoEntrada? Tipo
        {
            set; get;
        }
    }
}
