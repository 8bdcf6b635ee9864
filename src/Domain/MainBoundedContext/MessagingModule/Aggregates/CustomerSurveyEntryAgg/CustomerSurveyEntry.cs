/*
 * Entity for one customer's place in a survey. It records the customer and survey entry, the
 * MSISDN used, a byte Status, the response text, and whether this is the last entry.
 */
using System;
using Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyEntryAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.CustomerSurveyEntryAgg
{
    public class CustomerSurveyEntry : Entity
    {
        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public Guid SurveyEntryId { get; set; }

        public virtual SurveyEntry SurveyEntry { get; set; }

        public string MSISDN { get; set; }

        /// <summary>
        /// Compared by the specifications with CustomerSurveyEntryStatus values cast to byte.
        /// </summary>
        public byte Status { get; set; }

        public string Response { get; set; }

        public bool IsLastEntry { get; set; }
    }
}
