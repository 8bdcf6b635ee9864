/*
 * A single text message variant, transactional message, valued one with a label.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TextMessageVariant
    {
        [Description("Transactional Message")]
        TransactionalMessage = 1
    }
}
