/*
 * Response that adds a list of UnidadHabitacionalVO entries to the code and messages inherited
 * from ResponseVO.
 */
using System.Collections.Generic;
using InviteGuard.VO.Base;

namespace InviteGuard.VO.Catalogos
{
    public class UnidadHabitacionalResponseVO : ResponseVO
    {
        public List<UnidadHabitacionalVO> UnidadHabitacionalList
        {
            set;
            get;
        }
    }
}
