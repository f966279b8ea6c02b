/*
 * Pairs a Field name with a Message, and ResponseVO carries an array of these.
 */
namespace InviteGuard.VO.Base
{
    public class ResponseMessageVO
    {
        public string Field
        {
            set; get;
        }

        public string Message
        {
            set; get;
        }
    }
}
