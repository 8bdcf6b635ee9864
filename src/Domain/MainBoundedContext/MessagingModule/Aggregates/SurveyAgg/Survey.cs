/*
 * A survey entity: its description, an entry question with its entry answer, a closing remark and
 * an end date.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyAgg
{
    public class Survey : Entity
    {
        public string Description { get; set; }

        public string EntryQuestion { get; set; }

        public string EntryAnswer { get; set; }

        public string ClosingRemark { get; set; }

        public DateTime EndDate { get; set; }
    }
}
