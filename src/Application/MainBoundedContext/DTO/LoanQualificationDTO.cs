/*
 * Holds a loan's principal, total interest and principal payments, and total loan amount as
 * decimals, none of them computed here.
 */
namespace Application.MainBoundedContext.DTO
{
    public class LoanQualificationDTO : BindingModelBase
    {
        public decimal LoanPrincipal { get; set; }

        public decimal TotalInterestPayment { get; set; }

        public decimal TotalPrincipalPayment { get; set; }

        public decimal TotalLoanAmount { get; set; }
    }
}
