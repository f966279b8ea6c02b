/*
 * Pairs a CameraResult from InviteGuard.TakePicture with a string Id, and the empty constructor
 * assigns neither.
 */
using System;

using InviteGuard.TakePicture;

namespace InviteGuard.VO
{
    public class PictureVO
    {
        public CameraResult Result
        {
            set; get;
        }

        public String Id
        {
            set; get;
        }

        public PictureVO()
        {
        }
    }
}
