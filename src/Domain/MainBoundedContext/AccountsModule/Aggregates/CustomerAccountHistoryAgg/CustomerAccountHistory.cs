/*
 * A history record for a customer account: a status reason code, remarks and a remark type.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountHistoryAgg
{
    public class CustomerAccountHistory : Entity
    {
        public Guid CustomerAccountId { get; set; }

        public int StatusReason { get; set; }

        public string Remarks { get; set; }

        public string RemarkType { get; set; }
    }
}
