/*
 * Holds an alternate channel issued against a customer account: channel type, card number,
 * validity window, and a daily limit with a flag to override the global limit. It also carries
 * remarks, a record status and a lock flag.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelAgg
{
    public class AlternateChannel : Entity
    {
        public Guid CustomerAccountId { get; set; }

        public virtual CustomerAccount CustomerAccount { get; set; }

        public int Type { get; set; }

        public string TypeDescription
        {
            get { return EnumHelper.GetDescription((AlternateChannelType)Type); }
        }

        public string CardNumber { get; set; }

        public DateTime ValidFrom { get; set; }

        public DateTime Expires { get; set; }

        public decimal DailyLimit { get; set; }

        public bool OverrideGlobalConfigurationDailyLimit { get; set; }

        public string Remarks { get; set; }

        public byte RecordStatus { get; set; }

        /// <summary>
        /// Only Lock sets this from outside, and no member of this class clears it.
        /// </summary>
        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }
    }
}
