/*
 * Builds a batch entry from its batch id, customer account id, beneficiary and reference, and
 * calls GenerateNewIdentity before returning it; Status, autowire and payload fields keep their
 * defaults.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentBatchEntryAgg
{
    public static class EmolumentBatchEntryFactory
    {
        public static EmolumentBatchEntry CreateEmolumentBatchEntry(Guid emolumentBatchId, Guid customerAccountId, string beneficiary, string reference)
        {
            var emolumentBatchEntry = new EmolumentBatchEntry
            {
                EmolumentBatchId = emolumentBatchId,
                CustomerAccountId = customerAccountId,
                Beneficiary = beneficiary,
                Reference = reference
            };

            emolumentBatchEntry.GenerateNewIdentity();

            return emolumentBatchEntry;
        }
    }
}
