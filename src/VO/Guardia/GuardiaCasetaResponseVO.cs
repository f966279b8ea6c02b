/*
 * Response that adds a list of GuardiaCasetaVO entries to the code and messages inherited from
 * ResponseVO.
 */
using System.Collections.Generic;

using InviteGuard.VO.Base;

namespace InviteGuard.VO.Guardia
{
    public class GuardiaCasetaResponseVO : ResponseVO
    {
        public List<GuardiaCasetaVO> GuardiaCasetaList
        {
            set;
            get;
        }
    }
}
