/*
 * Describes one scheduled data submission: byte codes for the data reference and submission type,
 * and NextSubmissionDate, which DueCreditReferenceBureauDataSubmissions compares with today.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReferenceBureauDataSubmissionAgg
{
    public class CreditReferenceBureauDataSubmission : Entity
    {
        public byte DataReference { get; set; }

        public byte SubmissionType { get; set; }

        public DateTime NextSubmissionDate { get; set; }
    }
}
