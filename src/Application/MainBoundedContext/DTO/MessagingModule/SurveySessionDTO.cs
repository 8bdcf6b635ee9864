using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    /// <summary>
    /// Where a mobile line stands in a survey: awaiting its opt-in answer (IsEntry) or the answer to a question.
    /// </summary>
    public class SurveySessionDTO
    {
        public string MSISDN { get; set; }

        public bool IsEntry { get; set; }

        public Guid SurveyId { get; set; }

        public Guid CustomerId { get; set; }

        public Guid BranchId { get; set; }

        public Guid CustomerSurveyEntryId { get; set; }
    }
}
