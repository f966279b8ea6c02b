/*
 * Adds the Usuario and Contrasenia strings on top of the empty BaseVO, so every type deriving from
 * it carries both.
 */
namespace InviteGuard.VO.Base
{
    public class RequestVO : BaseVO
    {
        public string Usuario
        {
            set; get;
        }

        public string Contrasenia
        {
            set; get;
        }
    }
}
