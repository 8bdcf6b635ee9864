/*
 * Builds a new bank-to-bank request by copying every supplied value onto the entity unchanged,
 * setting RecordStatus to Awaiting and generating the request's identity.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankToBankRequestAgg
{
    public static class BankToBankRequestFactory
    {
        /// <summary>
        /// A new request awaits matching and verification (RecordStatus Awaiting).
        /// </summary>
        public static BankToBankRequest CreateBankToBankRequest(Guid? branchId, Guid? chartOfAccountId, string transactionReferenceCode, string transactionDate, decimal totalAmount, string currency, string documentReferenceNumber, string bankCode, string branchCode, string paymentDate, string paymentReferenceCode, string paymentCode, string paymentMode, decimal paymentAmount, string additionalInfo, string accountNumber, string accountName, string institutionCode, string institutionName, string systemTraceAuditNumber, DateTime? valueDate)
        {
            // Status is not assigned and keeps the byte default of 0; only RecordStatus gets a
            // starting value, cast from the RecordStatus enum to the byte column.
            var bankToBankRequest = new BankToBankRequest
            {
                BranchId = branchId,
                ChartOfAccountId = chartOfAccountId,
                TransactionReferenceCode = transactionReferenceCode,
                TransactionDate = transactionDate,
                TotalAmount = totalAmount,
                Currency = currency,
                DocumentReferenceNumber = documentReferenceNumber,
                BankCode = bankCode,
                BranchCode = branchCode,
                PaymentDate = paymentDate,
                PaymentReferenceCode = paymentReferenceCode,
                PaymentCode = paymentCode,
                PaymentMode = paymentMode,
                PaymentAmount = paymentAmount,
                AdditionalInfo = additionalInfo,
                AccountNumber = accountNumber,
                AccountName = accountName,
                InstitutionCode = institutionCode,
                InstitutionName = institutionName,
                SystemTraceAuditNumber = systemTraceAuditNumber,
                ValueDate = valueDate,
                RecordStatus = (byte)RecordStatus.Awaiting
            };

            // The identity is generated here, so the returned request already carries its Id and
            // callers can use that Id for related rows such as its entries.
            bankToBankRequest.GenerateNewIdentity();

            return bankToBankRequest;
        }
    }
}
