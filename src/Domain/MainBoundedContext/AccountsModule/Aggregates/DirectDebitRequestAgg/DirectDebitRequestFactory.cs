/*
 * Creates a direct debit request by copying each argument into the property of the same name and
 * then generating its identity. No argument is checked: DRAmount and CRAmount may differ, and
 * empty or null strings are stored as they come. CreatedDate is not set here.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.DirectDebitRequestAgg
{
    public static class DirectDebitRequestFactory
    {
        /// <summary>
        /// Arguments are bound by position, so callers must keep this order; adjacent string
        /// parameters such as drAccount and crAccount still compile if swapped.
        /// </summary>
        public static DirectDebitRequest CreateDirectDebitRequest(Guid customerAccountId, string resultCode, string reason, string type, byte status, string currency, string refNumber, string drAccount, decimal drAmount, string crAccount, decimal crAmount, DateTime postingDate, string narrative, string policyNo, string inputter, string branchNumber, string comments, string indicator, string unpaidCode, string transactionType)
        {
            var directDebitRequest = new DirectDebitRequest
            {
                CustomerAccountId = customerAccountId,
                ResultCode = resultCode,
                Reason = reason,
                Type = type,
                Status = status,
                Currency = currency,
                RefNumber = refNumber,
                DRAccount = drAccount,
                DRAmount = drAmount,
                CRAccount = crAccount,
                CRAmount = crAmount,
                PostingDate = postingDate,
                Narrative = narrative,
                PolicyNo = policyNo,
                Inputter = inputter,
                BranchNumber = branchNumber,
                Comments = comments,
                Indicator = indicator,
                UnpaidCode = unpaidCode,
                TransactionType = transactionType
            };

            // Runs after the initializer, so the request is returned with its identity as well as
            // its values.
            directDebitRequest.GenerateNewIdentity();

            return directDebitRequest;
        }
    }
}
