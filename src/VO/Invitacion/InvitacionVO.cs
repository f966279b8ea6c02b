/*
 * Describes one invitation with its contact, unit and ConjuntoHabitacional, date and time window,
 * yes/no flags, type, status, exit status, contact details, comment and CodigoQR. It derives from
 * RequestVO, so it also carries Usuario and Contrasenia. InvitacionResponseVO and InvitacionesVO
 * hold it singly or in lists.
 */
using System;

using InviteGuard.VO.Base;

namespace InviteGuard.VO.Invitacion
{
    public class InvitacionVO : RequestVO
    {
        /// <summary>
        /// Clave is a non-nullable key that reads 0 until assigned.
        /// </summary>
        public Int32 Clave
        {
            set; get;
        }

        public Int32? Contacto
        {
            set; get;
        }

        public Int32? UnidadHabitacional
        {
            get; set;
        }

        public String SocioMovil
        {
            set; get;
        }

        public String SocioMovilDesc
        {
            set; get;
        }

        /// <summary>
        /// Fecha, HoraInicio and HoraFin are separate nullable DateTime values, and nothing here
        /// combines them or checks that HoraFin falls after HoraInicio.
        /// </summary>
        public DateTime? Fecha
        {
            set; get;
        }

        public DateTime? HoraInicio
        {
            set; get;
        }

        public DateTime? HoraFin
        {
            set; get;
        }

        public SiNo TodoDia
        {
            set; get;
        }

        public SiNo RequiereCoche
        {
            set; get;
        }

        public TipoInvitacion? Tipo
        {
            set; get;
        }

        public DateTime? FechaAutoriza
        {
            set; get;
        }

        /// <summary>
        /// Estatus is required while EstatusSalida is nullable, so an unset exit status stays null
        /// but an unset Estatus takes the enum's zero value.
        /// </summary>
        public EstatusInvitacion Estatus
        {
            set; get;
        }

        public EstatusSalidaInvitacion? EstatusSalida
        {
            set; get;
        }

        public String Comentario
        {
            get; set;
        }

        public String ContactoNombre
        {
            get; set;
        }

        public String ContactoTelefono
        {
            get; set;
        }

        public String ContactoCorreo
        {
            get; set;
        }

        public Int32? ConjuntoHabitacional
        {
            get; set;
        }

        public String CodigoQR
        {
            get; set;
        }

        public String UnidadHabitacionalDesc
        {
            get; set;
        }
    }
}
