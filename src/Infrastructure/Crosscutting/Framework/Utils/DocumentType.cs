/*
 * Only document type is Journal, numbered 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum DocumentType
    {
        [Description("Journal")]
        Journal = 1
    }
}
