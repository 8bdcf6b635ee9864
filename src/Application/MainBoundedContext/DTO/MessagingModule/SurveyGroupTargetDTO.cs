/*
 * Links one target identifier to a survey group through SurveyGroupId, and records when the link
 * was created.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class SurveyGroupTargetDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid SurveyGroupId { get; set; }

        public string TargetIdentifier { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
