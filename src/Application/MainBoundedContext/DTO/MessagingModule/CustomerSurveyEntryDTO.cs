/*
 * Carries one survey question put to a customer: customer, branch and mobile line, the survey
 * entry and its survey, the entry text and the survey's closing remark, the MSISDN, a byte status,
 * the response, and whether it is the last entry.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class CustomerSurveyEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public Guid CustomerBranchId { get; set; }

        public string CustomerAddressMobileLine { get; set; }

        public Guid SurveyEntryId { get; set; }

        public Guid SurveyEntrySurveyId { get; set; }

        public string SurveyEntryDescription { get; set; }

        public string SurveyEntrySurveyClosingRemark { get; set; }

        public string MSISDN { get; set; }

        public byte Status { get; set; }

        public string Response { get; set; }

        public bool IsLastEntry { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
