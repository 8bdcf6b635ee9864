/*
 * Holds one trend point for a credit-information query. It keeps CreditScore and PPI as strings,
 * PPIRank as an int and Month as nullable, and links to the query by CreditInformationQueryId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryMetroScoreTrendAgg
{
    public class CreditInformationQueryMetroScoreTrend : Entity
    {
        public Guid CreditInformationQueryId { get; set; }

        public string CreditScore { get; set; }

        public DateTime? Month { get; set; }

        public string PPI { get; set; }

        public int PPIRank { get; set; }
    }
}
