/*
 * One filter, matching each target whose SurveyGroupId equals the given id, so it yields every
 * target of one group.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyGroupTargetAgg
{
    public static class SurveyGroupTargetSpecifications
    {
        public static Specification<SurveyGroupTarget> SurveyGroupTargetWithSurveyGroupId(Guid surveyGroupId)
        {
            return new DirectSpecification<SurveyGroupTarget>(t => t.SurveyGroupId == surveyGroupId);
        }
    }
}
