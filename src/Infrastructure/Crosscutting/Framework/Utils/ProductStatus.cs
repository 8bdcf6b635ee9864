/*
 * Product states; only Alive, numbered 1, is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ProductStatus
    {
        [Description("Alive")]
        Alive = 1
    }
}
