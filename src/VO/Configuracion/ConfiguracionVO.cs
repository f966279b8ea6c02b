/*
 * Holds one configuration entry as a nullable integer Clave, a Codigo, a string Valor and a
 * UrlRest string, with no logic and no BaseVO parent.
 */
using System;

namespace InviteGuard.VO.Configuracion
{
    public class ConfiguracionVO
    {
        public Int32? Clave
        {
            get; set;
        }

        public String Codigo
        {
            get; set;
        }

        public String Valor
        {
            get; set;
        }

        public String UrlRest
        {
            get; set;
        }
    }
}
