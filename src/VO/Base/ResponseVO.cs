/*
 * Common response shape made of an integer code, a summary message and an array of per-field
 * messages, which the housing-unit, guard and invitation responses extend.
 */
namespace InviteGuard.VO.Base
{
    public class ResponseVO
    {
        public int ResponseCode
        {
            set; get;
        }

        public string ResponseMessage
        {
            set; get;
        }

        /// <summary>
        /// Nothing here creates the array, so it stays null unless assigned.
        /// </summary>
        public ResponseMessageVO[] Messages
        {
            set; get;
        }
    }
}
