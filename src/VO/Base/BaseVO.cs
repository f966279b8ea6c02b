/*
 * Empty common base type that the request, housing-unit, guard-caseta and session value objects
 * inherit from.
 */
namespace InviteGuard.VO.Base
{
    public class BaseVO
    {
        public BaseVO()
        {
        }
    }
}
