/*
 * One guard-caseta entry made of a required integer Clave plus an optional Caseta reference, a
 * Numero, a Telefono and an optional GuardiaCasetaTipo.
 */
using InviteGuard.VO.Base;

namespace InviteGuard.VO.Guardia
{
    public class GuardiaCasetaVO : BaseVO
    {
        public int Clave
        {
            set;
            get;
        }

        public int? Caseta
        {
            set;
            get;
        }

        /// <summary>
        /// Numero is a string, so leading zeros and non-digit characters are kept exactly as given.
        /// </summary>
        public string Numero
        {
            set;
            get;
        }

        public string Telefono
        {
            set;
            get;
        }

        public GuardiaCasetaTipo? Tipo
        {
            set;
            get;
        }
    }
}
