/*
 * Fingers numbered 1 to 10: the right hand from thumb to little finger as 1 to 5, the left hand in
 * the same order as 6 to 10.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum FingerDigit
    {
        [Description("Right Thumb")]
        RightThumb = 1,

        [Description("Right Index Finger")]
        RightIndexFinger = 2,

        [Description("Right Middle Finger")]
        RightMiddleFinger = 3,

        [Description("Right Ring Finger")]
        RightRingFinger = 4,

        [Description("Right Little Finger")]
        RightLittleFinger = 5,

        [Description("Left Thumb")]
        LeftThumb = 6,

        /// <summary>
        /// Each left finger is its right counterpart plus 5, e.g. LeftIndexFinger 7 =
        /// RightIndexFinger 2 + 5.
        /// </summary>
        [Description("Left Index Finger")]
        LeftIndexFinger = 7,

        [Description("Left Middle Finger")]
        LeftMiddleFinger = 8,

        [Description("Left Ring Finger")]
        LeftRingFinger = 9,

        [Description("Left Little Finger")]
        LeftLittleFinger = 10
    }
}
