/*
 * Links a survey group, by its id, to one target identifier string.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyGroupTargetAgg
{
    public class SurveyGroupTarget : Entity
    {
        public Guid SurveyGroupId { get; set; }

        public string TargetIdentifier { get; set; }
    }
}
