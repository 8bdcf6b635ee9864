/*
 * Finds surveys created within an inclusive date range, narrowed, when the text is not blank, to
 * those whose description or entry question contains it case-insensitively, after the text is
 * trimmed and lowered.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyAgg
{
    public static class SurveySpecifications
    {
        public static Specification<Survey> FullText(DateTime startDate, DateTime endDate, string text)
        {
            Specification<Survey> specification = new DirectSpecification<Survey>(s => s.CreatedDate >= startDate && s.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            return specification & new DirectSpecification<Survey>(s => s.Description.ToLower().Contains(text) || s.EntryQuestion.ToLower().Contains(text));
        }
    }
}
