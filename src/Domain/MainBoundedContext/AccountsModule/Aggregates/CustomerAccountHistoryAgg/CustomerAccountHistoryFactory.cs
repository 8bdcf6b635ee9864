/*
 * Creates a CustomerAccountHistory from an account id, a status reason, remarks and a remark type,
 * and generates its identity once those four fields are set.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountHistoryAgg
{
    public static class CustomerAccountHistoryFactory
    {
        public static CustomerAccountHistory CreateCustomerAccountHistory(Guid customerAccountId, int statusReason, string remarks, string remarkType, ServiceHeader serviceHeader)
        {
            var customerAccountHistory = new CustomerAccountHistory { CustomerAccountId = customerAccountId, StatusReason = statusReason, Remarks = remarks, RemarkType = remarkType };

            customerAccountHistory.GenerateNewIdentity();

            return customerAccountHistory;
        }
    }
}
