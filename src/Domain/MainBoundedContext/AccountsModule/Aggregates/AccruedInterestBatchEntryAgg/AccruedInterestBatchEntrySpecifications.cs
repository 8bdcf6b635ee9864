using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AccruedInterestBatchEntryAgg
{
    public static class AccruedInterestBatchEntrySpecifications
    {
        public static Specification<AccruedInterestBatchEntry> AccruedInterestBatchEntryWithAccruedInterestBatchId(Guid accruedInterestBatchId)
        {
            return new DirectSpecification<AccruedInterestBatchEntry>(e => e.AccruedInterestBatchId == accruedInterestBatchId);
        }

        /// <summary>
        /// Entries of the batch in the status whose account holder's names, references or serial number hold the text (an
        /// empty text matches all). The customer filter argument is accepted for the callers' sake.
        /// </summary>
        public static Specification<AccruedInterestBatchEntry> AccruedInterestBatchEntryWithAccruedInterestBatchId(Guid accruedInterestBatchId, int status, string text, int customerFilter)
        {
            Specification<AccruedInterestBatchEntry> specification = new DirectSpecification<AccruedInterestBatchEntry>(e => e.AccruedInterestBatchId == accruedInterestBatchId && e.Status == status);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            int number;
            if (!int.TryParse(text, out number))
                number = -1;

            return specification & new DirectSpecification<AccruedInterestBatchEntry>(e => e.CustomerAccount.Customer.Individual.FirstName.ToLower().Contains(text) || e.CustomerAccount.Customer.Individual.LastName.ToLower().Contains(text)
                || e.CustomerAccount.Customer.NonIndividual.Description.ToLower().Contains(text) || e.CustomerAccount.Customer.Reference1.ToLower().Contains(text)
                || e.CustomerAccount.Customer.Reference2.ToLower().Contains(text) || e.CustomerAccount.Customer.Reference3.ToLower().Contains(text) || e.CustomerAccount.Customer.SerialNumber == number);
        }

        /// <summary>
        /// Pending entries of authorized batches, created in the last daysCap days: those waiting to be posted.
        /// </summary>
        public static Specification<AccruedInterestBatchEntry> QueableAccruedInterestBatchEntries(int daysCap)
        {
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<AccruedInterestBatchEntry>(e => e.Status == (byte)BatchStatus.Pending && e.AccruedInterestBatch.Status == (byte)BatchStatus.Authorized && e.CreatedDate >= cutOffDate);
        }
    }
}
