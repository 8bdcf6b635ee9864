using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FiscalCountAgg
{
    /// <summary>
    /// Each fiscal count keeps its own copy of the trail and denomination, since one movement is counted at both of its ends.
    /// </summary>
    public static class FiscalCountFactory
    {
        public static FiscalCount CreateFiscalCount(Guid branchId, Guid postingPeriodId, Guid chartOfAccountId, string primaryDescription, string secondaryDescription,
            string reference, TreasuryTrail treasuryTrail, Denomination denomination, int transactionCode)
        {
            var fiscalCount = new FiscalCount
            {
                BranchId = branchId,
                PostingPeriodId = postingPeriodId,
                ChartOfAccountId = chartOfAccountId,
                PrimaryDescription = primaryDescription,
                SecondaryDescription = secondaryDescription,
                Reference = reference,
                TreasuryTrail = new TreasuryTrail(treasuryTrail.Type, treasuryTrail.SourceId, treasuryTrail.SourceDescription, treasuryTrail.DestinationId, treasuryTrail.DestinationDescription),
                Denomination = new Denomination(denomination.OneThousandValue, denomination.FiveHundredValue, denomination.TwoHundredValue, denomination.OneHundredValue, denomination.FiftyValue,
                    denomination.FourtyValue, denomination.TwentyValue, denomination.TenValue, denomination.FiveValue, denomination.OneValue, denomination.FiftyCentValue),
                TransactionCode = transactionCode
            };

            fiscalCount.GenerateNewIdentity();

            return fiscalCount;
        }
    }
}
