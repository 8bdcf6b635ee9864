/*
 * Carries one question of a survey, linked through SurveyId, with a lock flag and its creation
 * time.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class SurveyEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid SurveyId { get; set; }

        public string Description { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
