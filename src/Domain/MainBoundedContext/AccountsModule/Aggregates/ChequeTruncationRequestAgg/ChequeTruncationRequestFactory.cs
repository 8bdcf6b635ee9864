/*
 * Builds a ChequeTruncationRequest from twenty-one arguments, copying each onto its matching
 * property, and then generates the identity. No argument is checked, so nulls, blank strings and
 * zero amounts pass through as given.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.ChequeTruncationRequestAgg
{
    public static class ChequeTruncationRequestFactory
    {
        /// <summary>
        /// Arguments are positional. drAccount/drAmount and crAccount/crAmount have the same types
        /// side by side, so passing debit and credit in swapped order still compiles and silently
        /// reverses the sides.
        /// </summary>
        public static ChequeTruncationRequest CreateChequeTruncationRequest(Guid customerAccountId, string resultCode, string reason, string type, byte status, string currency, string refNumber, string drAccount, decimal drAmount, string crAccount, decimal crAmount, DateTime postingDate, string narrative, string micr, string chequeNumber, string inputter, string branchNumber, string comments, string indicator, string unpaidCode, string transactionType)
        {
            var chequeTruncationRequest = new ChequeTruncationRequest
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
                MICR = micr,
                ChequeNumber = chequeNumber,
                Inputter = inputter,
                BranchNumber = branchNumber,
                Comments = comments,
                Indicator = indicator,
                UnpaidCode = unpaidCode,
                TransactionType = transactionType
            };

            // The identity is generated only after every property is set, so the request leaves
            // the factory with both its data and its id.
            chequeTruncationRequest.GenerateNewIdentity();

            return chequeTruncationRequest;
        }
    }
}
