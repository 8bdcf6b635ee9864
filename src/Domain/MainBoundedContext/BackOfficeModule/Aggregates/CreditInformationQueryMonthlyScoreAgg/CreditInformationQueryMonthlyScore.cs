/*
 * Holds one score for a credit-information query: a string CreditScore with a nullable Month,
 * linked by CreditInformationQueryId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryMonthlyScoreAgg
{
    public class CreditInformationQueryMonthlyScore : Entity
    {
        public Guid CreditInformationQueryId { get; set; }

        public string CreditScore { get; set; }

        public DateTime? Month { get; set; }
    }
}
