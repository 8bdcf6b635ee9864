/*
 * Priority levels; only Normal, numbered 2, is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum Priority
    {
        [Description("Normal")]
        Normal = 2
    }
}
