/*
 * Creates an emolument batch from type, branch, posting period, chart of account, reference and
 * priority, then calls GenerateNewIdentity on it.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentBatchAgg
{
    public static class EmolumentBatchFactory
    {
        public static EmolumentBatch CreateEmolumentBatch(Guid emolumentTypeId, Guid branchId, Guid postingPeriodId, Guid chartOfAccountId, string reference, int priority)
        {
            // priority arrives as int and is cast to byte, so in the default unchecked context 300
            // becomes 44 and -1 becomes 255; Status is not set and stays 0.
            var emolumentBatch = new EmolumentBatch
            {
                EmolumentTypeId = emolumentTypeId,
                BranchId = branchId,
                PostingPeriodId = postingPeriodId,
                ChartOfAccountId = chartOfAccountId,
                Reference = reference,
                Priority = (byte)priority
            };

            emolumentBatch.GenerateNewIdentity();

            return emolumentBatch;
        }
    }
}
