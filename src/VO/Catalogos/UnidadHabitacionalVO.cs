/*
 * Describes one housing unit with its Clave, optional ConjuntoHabitacional, address parts, status
 * and optional coordinates. CalleNumeroEdificio is read-only and derives one display string from
 * the three address parts each time it is read.
 */
using InviteGuard.VO.Base;
using System;

namespace InviteGuard.VO.Catalogos
{
    public class UnidadHabitacionalVO : BaseVO
    {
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

        public string Edificio
        {
            set; get;
        }

        public string CallePiso
        {
            set; get;
        }

        public string Numero
        {
            set; get;
        }

        public Estatus Estatus
        {
            set; get;
        }

        public string EstatusDesc
        {
            set; get;
        }

        /// <summary>
        /// Both coordinates are nullable decimals, so a unit may have no position at all.
        /// </summary>
        public decimal? Longitud
        {
            set; get;
        }

        public decimal? Latitud
        {
            set; get;
        }

        /// <summary>
        /// Appends CallePiso, Numero and Edificio in that order, skipping null parts and adding a
        /// space only once the string already holds text. For example, "Av 5", null and "B" give
        /// "Av 5 B", and all null gives "". An empty but non-null part still triggers the separator
        /// for the next one, so "A", "" and null give "A ".
        /// </summary>
        public String CalleNumeroEdificio
        {
            get
            {
                String valor = "";

                valor += (this.CallePiso != null ? (valor.Length > 0 ? " " : "") + this.CallePiso : "");
                valor += (this.Numero != null ? (valor.Length > 0 ? " " : "") + this.Numero : "");
                valor += (this.Edificio != null ? (valor.Length > 0 ? " " : "") + this.Edificio : "");

                return valor;
            }
        }
    }
}
