using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankToBankRequestEntryAgg
{
    public static class BankToBankRequestEntrySpecifications
    {
        public static Specification<BankToBankRequestEntry> BankToBankRequestEntryWithBankToBankRequestId(Guid bankToBankRequestId)
        {
            return new DirectSpecification<BankToBankRequestEntry>(e => e.BankToBankRequestId == bankToBankRequestId);
        }

        /// <summary>
        /// Entries of the request in the status; the text is looked for in the remarks. The filter picks the apportionment
        /// (an ApportionTo value); any other value takes all of them.
        /// </summary>
        public static Specification<BankToBankRequestEntry> BankToBankRequestEntryWithBankToBankRequestId(Guid bankToBankRequestId, int status, string text, int bankToBankRequestEntryFilter)
        {
            Specification<BankToBankRequestEntry> specification = new DirectSpecification<BankToBankRequestEntry>(e => e.BankToBankRequestId == bankToBankRequestId && e.Status == status);

            if (bankToBankRequestEntryFilter > 0)
                specification &= new DirectSpecification<BankToBankRequestEntry>(e => e.ApportionTo == bankToBankRequestEntryFilter);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            return specification & new DirectSpecification<BankToBankRequestEntry>(e => e.Remarks.ToLower().Contains(text));
        }
    }
}
