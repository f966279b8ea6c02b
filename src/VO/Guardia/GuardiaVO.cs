/*
 * Describes a guard record with names, phone, status and an ImeiSerie string. It derives from
 * RequestVO, so the same object also carries Usuario and Contrasenia, and SesionVO holds one of
 * these.
 */
using InviteGuard.VO.Base;

namespace InviteGuard.VO.Guardia
{
    public class GuardiaVO : RequestVO
    {
        /// <summary>
        /// Clave is non-nullable, so when unset it reads 0 rather than null.
        /// </summary>
        public int Clave
        {
            set; get;
        }

        public int? ConjuntoHabitacional
        {
            set; get;
        }

        public string ConjuntoHabitacionalDesc
        {
            set; get;
        }

        public string Nombre
        {
            set; get;
        }

        public string ApellidoPaterno
        {
            set; get;
        }

        public string ApellidoMaterno
        {
            set; get;
        }

        public string Telefono
        {
            set; get;
        }

        /// <summary>
        /// Estatus is a non-nullable enum that takes its zero value when unset, and EstatusDesc is
        /// a separate string that nothing here derives from it.
        /// </summary>
        public Estatus Estatus
        {
            set; get;
        }

        public string EstatusDesc
        {
            set; get;
        }

        public string ImeiSerie
        {
            set; get;
        }
    }
}
