/*
 * Describes a manual invitation with its housing unit, guard and caseta references, authorisation
 * time, name, comment and a list of photo strings. Every reference except Clave is nullable.
 */
using System;
using System.Collections.Generic;

using InviteGuard.VO.Base;

namespace InviteGuard.VO.Invitacion
{
    public class InvitacionManualVO : RequestVO
    {
        /// <summary>
        /// Clave is non-nullable and reads 0 until set, unlike the nullable references below.
        /// </summary>
        public Int32 Clave
        {
            set; get;
        }

        public Int32? UnidadHabitacional
        {
            get; set;
        }

        public String UnidadHabitacionalDesc
        {
            get; set;
        }

        public Int32? GuardiaAutoriza
        {
            set; get;
        }

        public Int32? CasetaVisita
        {
            set; get;
        }

        public DateTime? FechaAutoriza
        {
            set; get;
        }

        public String Nombre
        {
            set; get;
        }

        public String Comentario
        {
            set; get;
        }

        /// <summary>
        /// FotoList starts null, so a caller must assign a list before adding photos, or the add
        /// throws.
        /// </summary>
        public List<String> FotoList
        {
            set; get;
        }
    }
}
