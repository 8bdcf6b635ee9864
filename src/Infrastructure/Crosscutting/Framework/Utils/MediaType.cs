/*
 * Kinds of media item: identity card front (1) and back (2), photo (3) and signature (4).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum MediaType
    {
        [Description("Identity Card (Front)")]
        FrontID = 1,

        [Description("Identity Card (Back)")]
        BackID = 2,

        [Description("Photo")]
        Photo = 3,

        [Description("Signature")]
        Signature = 4
    }
}
