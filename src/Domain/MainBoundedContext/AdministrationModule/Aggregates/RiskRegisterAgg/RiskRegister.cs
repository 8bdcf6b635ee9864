/*
 * A risk record with a description, owner, mitigation and remarks, the date it occurred, and three
 * integer ratings for frequency, impact and severity.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.RiskRegisterAgg
{
    public class RiskRegister : Entity
    {
        public string Description { get; set; }

        public string Owner { get; set; }

        public string Mitigation { get; set; }

        public string Remarks { get; set; }

        public DateTime OccurrenceDate { get; set; }

        public int Frequency { get; set; }

        public int Impact { get; set; }

        public int Severity { get; set; }
    }
}
