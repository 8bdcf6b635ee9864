/*
 * An entry under a survey, linked by SurveyId and the Survey navigation property, with a
 * description and a lock flag any caller may set.
 */
using System;
using Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyEntryAgg
{
    public class SurveyEntry : Entity
    {
        public Guid SurveyId { get; set; }

        public virtual Survey Survey { get; set; }

        public string Description { get; set; }

        public bool IsLocked { get; set; }
    }
}
