/*
 * Builds filters over batch entries: by notification id, by batch id, by batch id plus status and
 * optional text, and a queue filter. The text filter reaches through the WithdrawalNotification
 * and Customer navigation properties. The queue filter checks the entry's own status together with
 * its batch's status and authorization date.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementBatchEntryAgg
{
    public static class WithdrawalSettlementBatchEntrySpecifications
    {
        public static Specification<WithdrawalSettlementBatchEntry> WithdrawalSettlementBatchEntryWithWithdrawalNotificationId(Guid withdrawalNotificationId)
        {
            return new DirectSpecification<WithdrawalSettlementBatchEntry>(c => c.WithdrawalNotificationId == withdrawalNotificationId);
        }

        public static Specification<WithdrawalSettlementBatchEntry> WithdrawalSettlementBatchEntryWithWithdrawalSettlementBatchId(Guid withdrawalSettlementBatchId)
        {
            return new DirectSpecification<WithdrawalSettlementBatchEntry>(c => c.WithdrawalSettlementBatchId == withdrawalSettlementBatchId);
        }

        public static Specification<WithdrawalSettlementBatchEntry> WithdrawalSettlementBatchEntryWithWithdrawalSettlementBatchId(Guid withdrawalSettlementBatchId, int status, string text, int customerFilter)
        {
            // Batch id and status are tested together. Because Status is a byte, a status argument
            // above 255 can never match.
            Specification<WithdrawalSettlementBatchEntry> specification = new DirectSpecification<WithdrawalSettlementBatchEntry>(c => c.WithdrawalSettlementBatchId == withdrawalSettlementBatchId && c.Status == status);

            if (!string.IsNullOrWhiteSpace(text))
            {
                text = text.Trim().ToLower();

                // Text matches when any one of six fields contains it: the entry reference, the
                // notification remarks, the individual's first name, last name or identity card
                // number, or the non-individual description.
                specification &= new DirectSpecification<WithdrawalSettlementBatchEntry>(c => c.Reference.ToLower().Contains(text)
                    || c.WithdrawalNotification.Remarks.ToLower().Contains(text)
                    || c.WithdrawalNotification.Customer.Individual.FirstName.ToLower().Contains(text)
                    || c.WithdrawalNotification.Customer.Individual.LastName.ToLower().Contains(text)
                    || c.WithdrawalNotification.Customer.Individual.IdentityCardNumber.ToLower().Contains(text)
                    || c.WithdrawalNotification.Customer.NonIndividual.Description.ToLower().Contains(text));
            }

            return specification;
        }

        public static Specification<WithdrawalSettlementBatchEntry> QueableWithdrawalSettlementBatchEntries(int daysCap)
        {
            // A daysCap of 3 gives midnight three days before today. The cutoff applies to the
            // batch's AuthorizedDate, not to the entry's CreatedDate.
            var fromDate = DateTime.Today.AddDays(-daysCap);

            return new DirectSpecification<WithdrawalSettlementBatchEntry>(c => c.Status == (byte)DocumentStatus.Captured
                && c.WithdrawalSettlementBatch.Status == (byte)BatchStatus.Authorized
                && c.WithdrawalSettlementBatch.AuthorizedDate >= fromDate);
        }
    }
}
