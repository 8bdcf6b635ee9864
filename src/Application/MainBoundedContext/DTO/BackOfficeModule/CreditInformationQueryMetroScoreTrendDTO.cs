/*
 * Holds one month's credit score and PPI reading with its rank, linked to a credit information
 * query; the score and PPI are text.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class CreditInformationQueryMetroScoreTrendDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CreditInformationQueryId { get; set; }

        public string CreditScore { get; set; }

        public DateTime? Month { get; set; }

        public string PPI { get; set; }

        public int PPIRank { get; set; }
    }
}
