/*
 * Kinds of account alert trigger; only customer editing is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AccountAlertTriggerTypes
    {
        [Description("Customer Editing")]
        CustomerEditing = 1
    }
}
