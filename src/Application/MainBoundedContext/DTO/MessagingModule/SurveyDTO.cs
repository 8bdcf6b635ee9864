/*
 * Carries a survey: its description, the entry question and entry answer, a closing remark, an end
 * date, and who created it and when.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class SurveyDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public string EntryQuestion { get; set; }

        public string EntryAnswer { get; set; }

        public string ClosingRemark { get; set; }

        public DateTime EndDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
