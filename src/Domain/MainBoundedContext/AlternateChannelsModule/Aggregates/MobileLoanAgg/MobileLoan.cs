/*
 * A loan offered through alternate channels, built on a loan product and an optional disbursement
 * mode. It has a short code, a description, a term in months, an annual percentage rate, a
 * deploy-to-channel-account flag, and a lock flag that only Lock and UnLock change.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AlternateChannelsModule.Aggregates.MobileLoanAgg
{
    public class MobileLoan : Entity
    {
        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public Guid? LoanDisbursementModeId { get; set; }

        public short Code { get; set; }

        public string Description { get; set; }

        public int TermInMonths { get; set; }

        public decimal AnnualPercentageRate { get; set; }

        public bool DeployToAlternateChannelAccount { get; set; }

        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
