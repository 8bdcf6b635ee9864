/*
 * Builds a PayToFosaEvent from the values of one bank transaction, stamps its two status bytes,
 * then gives it an identity.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.PayToFosaEventAgg
{
    public static class PayToFosaEventFactory
    {
        /// <summary>
        /// A new event is open and awaits reconciliation.
        /// </summary>
        public static PayToFosaEvent CreatePayToFosaEvent(Guid? branchId, Guid? chartOfAccountId, string transactionId, DateTime transactionDate, string transactionType, string acctNo, decimal amount, decimal bookedBalance, decimal clearedBalance, string currency, string custMemoLine1, string custMemoLine2, string custMemoLine3, int eventType, decimal exchangeRate, string narration, string paymentRef, DateTime postingDate, DateTime thirdPartyValueDate, DateTime? valueDate)
        {
            // Every parameter is copied to the property of the same name. Only Status and
            // RecordStatus are chosen here, as byte casts of the PayToFosaEventStatus and
            // PayToFosaEventRecordStatus values. ExceptionMessage and the audit fields stay null.
            var payToFosaEvent = new PayToFosaEvent
            {
                BranchId = branchId,
                ChartOfAccountId = chartOfAccountId,
                TransactionId = transactionId,
                TransactionDate = transactionDate,
                TransactionType = transactionType,
                AcctNo = acctNo,
                Amount = amount,
                BookedBalance = bookedBalance,
                ClearedBalance = clearedBalance,
                Currency = currency,
                CustMemoLine1 = custMemoLine1,
                CustMemoLine2 = custMemoLine2,
                CustMemoLine3 = custMemoLine3,
                EventType = eventType,
                ExchangeRate = exchangeRate,
                Narration = narration,
                PaymentRef = paymentRef,
                PostingDate = postingDate,
                ThirdPartyValueDate = thirdPartyValueDate,
                ValueDate = valueDate,
                Status = (byte)PayToFosaEventStatus.Reconciling,
                RecordStatus = (byte)PayToFosaEventRecordStatus.Open
            };

            // The identity is generated after all fields are set, so the event returned is
            // complete; nothing in this method stores it.
            payToFosaEvent.GenerateNewIdentity();

            return payToFosaEvent;
        }
    }
}
