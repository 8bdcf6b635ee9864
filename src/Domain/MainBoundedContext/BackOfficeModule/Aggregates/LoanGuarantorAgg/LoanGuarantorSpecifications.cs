/*
 * Composes query filters for guarantors by serial number, guarantor customer, loanee, loan case,
 * product and status. The larger filters are built by AND-combining smaller ones from this class.
 * A change to LoanGuarantorWithCustomerId, LoanGuarantorWithLoaneeCustomerIdAndLoanProductId or
 * TextSpec therefore flows into every filter built on it. Status arguments arrive as int and are
 * narrowed to byte before the lambda captures them.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAgg
{
    public static class LoanGuarantorSpecifications
    {
        public static Specification<LoanGuarantor> LoanGuarantorWithSerialNumber(int serialNumber)
        {
            return new DirectSpecification<LoanGuarantor>(c => c.SerialNumber == serialNumber);
        }

        public static Specification<LoanGuarantor> LoanGuarantorWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<LoanGuarantor>(c => c.CustomerId == customerId);
        }

        /// <summary>
        /// With blank text, TextSpec yields a TrueSpecification, so the result reduces to the
        /// customer id filter alone.
        /// </summary>
        public static Specification<LoanGuarantor> LoanGuarantorWithCustomerIdAndText(Guid customerId, string text)
        {
            return LoanGuarantorWithCustomerId(customerId) & TextSpec(text);
        }

        public static Specification<LoanGuarantor> LoanGuarantorWithCustomerIdLoanGuarantorStatusAndText(Guid customerId, int loanGuarantorStatus, string text)
        {
            // The cast happens outside the lambda, so the expression captures a byte to compare
            // with the byte column. Under the default unchecked context, an int outside 0 to 255
            // keeps only its low eight bits, so 257 becomes 1.
            var status = (byte)loanGuarantorStatus;

            return LoanGuarantorWithCustomerIdAndText(customerId, text) & new DirectSpecification<LoanGuarantor>(c => c.Status == status);
        }

        public static Specification<LoanGuarantor> LoanGuarantorWithLoanCaseId(Guid loanCaseId)
        {
            // LoanCaseId is nullable, so guarantors not yet tied to any loan case never match.
            return new DirectSpecification<LoanGuarantor>(c => c.LoanCaseId == loanCaseId);
        }

        public static Specification<LoanGuarantor> LoanGuarantorWithLoaneeCustomerId(Guid loaneeCustomerId)
        {
            return new DirectSpecification<LoanGuarantor>(c => c.LoaneeCustomerId == loaneeCustomerId);
        }

        public static Specification<LoanGuarantor> LoanGuarantorWithLoaneeCustomerIdAndLoanProductId(Guid loaneeCustomerId, Guid loanProductId)
        {
            return new DirectSpecification<LoanGuarantor>(c => c.LoaneeCustomerId == loaneeCustomerId && c.LoanProductId == loanProductId);
        }

        /// <summary>
        /// Loanee, product, loan case and status must all match. With excludeSelfGuarantee set,
        /// rows where the guarantor customer is the loanee are also dropped.
        /// </summary>
        public static Specification<LoanGuarantor> LoanGuarantorWithLoaneeCustomerIdAndLoanProductIdAndStatus(Guid loaneeCustomerId, Guid loanProductId, Guid loanCaseId, int loanGuarantorStatus, bool excludeSelfGuarantee)
        {
            var status = (byte)loanGuarantorStatus;

            Specification<LoanGuarantor> specification = LoanGuarantorWithLoaneeCustomerIdAndLoanProductId(loaneeCustomerId, loanProductId) & new DirectSpecification<LoanGuarantor>(c => c.LoanCaseId == loanCaseId && c.Status == status);

            if (excludeSelfGuarantee)
                specification &= new DirectSpecification<LoanGuarantor>(c => c.CustomerId != loaneeCustomerId);

            return specification;
        }

        public static Specification<LoanGuarantor> PendingLoanGuarantorWithLoanCaseIdAndCustomerId(Guid loanCaseId, Guid customerId)
        {
            // Status is fixed to LoanGuarantorStatus.Pending, so callers pass only the loan case
            // and the guarantor customer.
            var pending = (byte)LoanGuarantorStatus.Pending;

            return new DirectSpecification<LoanGuarantor>(c => c.LoanCaseId == loanCaseId && c.CustomerId == customerId && c.Status == pending);
        }

        private static Specification<LoanGuarantor> TextSpec(string text)
        {
            // Blank text places no restriction, which lets callers AND this filter in
            // unconditionally.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<LoanGuarantor>();

            // Non-blank text must appear in the product description or in the remarks of the
            // linked loan case.
            return new DirectSpecification<LoanGuarantor>(c => c.LoanProduct.Description.Contains(text) || c.LoanCase.Remarks.Contains(text));
        }
    }
}
