/*
 * Builds a CustomerAccount from its customer, branch, optional loan case and product fields, and
 * then generates its identity.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg
{
    public static class CustomerAccountFactory
    {
        public static CustomerAccount CreateCustomerAccount(Guid customerId, Guid branchId, Guid? loanCaseId, int productCode, Guid targetProductId, int targetProductCode, int sequenceNumber, string remarks)
        {
            // References, Status, RecordStatus and IsLocked are not set here, so they keep their
            // defaults: null strings, zero and false.
            var customerAccount = new CustomerAccount
            {
                CustomerId = customerId,
                BranchId = branchId,
                LoanCaseId = loanCaseId,
                CustomerAccountTypeProductCode = productCode,
                CustomerAccountTypeTargetProductId = targetProductId,
                CustomerAccountTypeTargetProductCode = targetProductCode,
                CustomerAccountTypeSequenceNumber = sequenceNumber,
                Remarks = remarks
            };

            customerAccount.GenerateNewIdentity();

            return customerAccount;
        }
    }
}
