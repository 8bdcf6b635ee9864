/*
 * States of a customer survey entry, each with display text from its Description attribute and its
 * own bit value: 1, 2, 4, 8.
 */
using System.ComponentModel;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.CustomerSurveyEntryAgg
{
    public enum CustomerSurveyEntryStatus
    {
        [Description("Sent For Activation")]
        SentForActivation = 1,

        [Description("Active")]
        Active = 2,

        [Description("Submitted")]
        Submitted = 4,

        [Description("Expired")]
        Expired = 8
    }
}
