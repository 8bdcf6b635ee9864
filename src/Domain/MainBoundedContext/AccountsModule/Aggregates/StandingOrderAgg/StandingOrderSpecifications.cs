/*
 * Builds query specifications that select standing orders. Each one is a predicate over
 * StandingOrder, and the predicates can be combined with &. Most of them filter by benefactor or
 * beneficiary account, by customer or by trigger. The two text searches share the private FullText
 * builder, which trims and lower-cases the text once and then tests it against the order's remarks
 * and against the customer fields of both accounts. Compound filters are made by and-ing smaller
 * specifications, so each method narrows a base predicate instead of rewriting it.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.StandingOrderAgg
{
    /// <summary>
    /// Text searches match the text in the remarks and in the names, references and serial numbers of the benefactor's
    /// and the beneficiary's members; an empty text matches every order. The account and customer filter arguments are
    /// accepted for the callers' sake: the match is a plain containment match.
    /// </summary>
    public static class StandingOrderSpecifications
    {
        /// <summary>
        /// Matches every standing order. FullText returns this when the search text is null, empty
        /// or whitespace.
        /// </summary>
        public static Specification<StandingOrder> DefaultSpec()
        {
            return new TrueSpecification<StandingOrder>();
        }

        /// <summary>
        /// Locked orders are dropped only when excludeLocked is true. With empty text and
        /// excludeLocked false, every order matches.
        /// </summary>
        public static Specification<StandingOrder> StandingOrderFullText(string text, int customerAccountFilter, int customerFilter, bool excludeLocked)
        {
            var specification = FullText(text);

            // The lock test is and-ed after the text test. With blank text and excludeLocked true,
            // the result is every unlocked order.
            return excludeLocked ? specification & new DirectSpecification<StandingOrder>(o => !o.IsLocked) : specification;
        }

        /// <summary>
        /// Restricts the text search to one trigger value. With blank text, FullText yields the
        /// always-true specification, so every order with that trigger matches.
        /// </summary>
        public static Specification<StandingOrder> StandingOrderFullText(int trigger, string text, int customerAccountFilter, int customerFilter)
        {
            return new DirectSpecification<StandingOrder>(o => o.Trigger == trigger) & FullText(text);
        }

        /// <summary>
        /// Orders to the beneficiary account from the benefactor account, or from any account when no benefactor is given.
        /// </summary>
        public static Specification<StandingOrder> StandingOrderWithBenefactorCustomerAccountIdAndBeneficiaryCustomerAccountId(Guid? benefactorCustomerAccountId, Guid beneficiaryCustomerAccountId)
        {
            // Declared as the base Specification type so that &= below can replace it with the
            // combined specification.
            Specification<StandingOrder> specification = new DirectSpecification<StandingOrder>(o => o.BeneficiaryCustomerAccountId == beneficiaryCustomerAccountId);

            // When no benefactor is given, orders whose own benefactor id is null also match.
            if (benefactorCustomerAccountId.HasValue)
            {
                // Copies the value to a local, so the expression captures a plain Guid instead of
                // the nullable parameter.
                var benefactorId = benefactorCustomerAccountId.Value;

                // Comparing the nullable BenefactorCustomerAccountId with a Guid rules out orders
                // that have a null benefactor.
                specification &= new DirectSpecification<StandingOrder>(o => o.BenefactorCustomerAccountId == benefactorId);
            }

            return specification;
        }

        public static Specification<StandingOrder> StandingOrderWithBenefactorCustomerAccountIdAndBeneficiaryCustomerAccountIdAndTrigger(Guid? benefactorCustomerAccountId, Guid beneficiaryCustomerAccountId, int trigger)
        {
            // Reuses the account-pair match and adds the trigger test. A null benefactor argument
            // still means any benefactor.
            return StandingOrderWithBenefactorCustomerAccountIdAndBeneficiaryCustomerAccountId(benefactorCustomerAccountId, beneficiaryCustomerAccountId) & new DirectSpecification<StandingOrder>(o => o.Trigger == trigger);
        }

        /// <summary>
        /// Follows the navigation to the benefactor account and requires both its owning customer
        /// and its account type product code to match.
        /// </summary>
        public static Specification<StandingOrder> StandingOrderWithBenefactorCustomerIdAndBenefactorCustomerAccountCustomerAccountTypeProductCode(Guid benefactorCustomerId, int benefactorCustomerAccountTypeProductCode)
        {
            return new DirectSpecification<StandingOrder>(o => o.BenefactorCustomerAccount.CustomerId == benefactorCustomerId && o.BenefactorCustomerAccount.CustomerAccountTypeProductCode == benefactorCustomerAccountTypeProductCode);
        }

        /// <summary>
        /// Matches on the beneficiary account's customer, so orders into any of that customer's
        /// accounts match.
        /// </summary>
        public static Specification<StandingOrder> StandingOrderWithBeneficiaryCustomerId(Guid beneficiaryCustomerId)
        {
            return new DirectSpecification<StandingOrder>(o => o.BeneficiaryCustomerAccount.CustomerId == beneficiaryCustomerId);
        }

        /// <summary>
        /// Exact match on the benefactor account. Orders with a null benefactor never equal the
        /// Guid passed in.
        /// </summary>
        public static Specification<StandingOrder> StandingOrderWithBenefactorCustomerAccountId(Guid benefactorCustomerAccountId)
        {
            return new DirectSpecification<StandingOrder>(o => o.BenefactorCustomerAccountId == benefactorCustomerAccountId);
        }

        public static Specification<StandingOrder> StandingOrderWithBeneficiaryCustomerAccountId(Guid beneficiaryCustomerAccountId)
        {
            return new DirectSpecification<StandingOrder>(o => o.BeneficiaryCustomerAccountId == beneficiaryCustomerAccountId);
        }

        /// <summary>
        /// Both conditions sit in one expression here instead of being joined with &amp;, which
        /// gives the same result.
        /// </summary>
        public static Specification<StandingOrder> StandingOrderWithBeneficiaryCustomerAccountIdAndTrigger(Guid beneficiaryCustomerAccountId, int trigger)
        {
            return new DirectSpecification<StandingOrder>(o => o.BeneficiaryCustomerAccountId == beneficiaryCustomerAccountId && o.Trigger == trigger);
        }

        public static Specification<StandingOrder> StandingOrderWithBenefactorCustomerAccountIdAndTrigger(Guid benefactorCustomerAccountId, int trigger)
        {
            return new DirectSpecification<StandingOrder>(o => o.BenefactorCustomerAccountId == benefactorCustomerAccountId && o.Trigger == trigger);
        }

        /// <summary>
        /// Private builder shared by both StandingOrderFullText overloads, which and it with their
        /// own conditions.
        /// </summary>
        private static Specification<StandingOrder> FullText(string text)
        {
            // Blank text returns the always-true specification, so callers' other conditions alone
            // decide the match.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // Trimmed and lower-cased once here. Each field is lower-cased inside the expression,
            // so case is ignored. For example, "  Rent " becomes "rent" and matches remarks of
            // "Monthly RENT".
            text = text.Trim().ToLower();

            int number;
            // The trimmed text is parsed as a number. For example, " 42 " gives 42, which is
            // compared with both customers' serial numbers. Text such as "smith" does not parse,
            // so -1 is used instead.
            if (!int.TryParse(text, out number))
                number = -1;

            // Any single term matching is enough. The individual names, the non-individual
            // description and the first reference of both customers are all tested.
            return new DirectSpecification<StandingOrder>(o => o.Remarks.ToLower().Contains(text)
                || o.BenefactorCustomerAccount.Customer.Individual.FirstName.ToLower().Contains(text) || o.BenefactorCustomerAccount.Customer.Individual.LastName.ToLower().Contains(text)
                || o.BenefactorCustomerAccount.Customer.NonIndividual.Description.ToLower().Contains(text) || o.BenefactorCustomerAccount.Customer.Reference1.ToLower().Contains(text)
                || o.BenefactorCustomerAccount.Customer.SerialNumber == number
                || o.BeneficiaryCustomerAccount.Customer.Individual.FirstName.ToLower().Contains(text) || o.BeneficiaryCustomerAccount.Customer.Individual.LastName.ToLower().Contains(text)
                || o.BeneficiaryCustomerAccount.Customer.NonIndividual.Description.ToLower().Contains(text) || o.BeneficiaryCustomerAccount.Customer.Reference1.ToLower().Contains(text)
                || o.BeneficiaryCustomerAccount.Customer.SerialNumber == number);
        }
    }
}
