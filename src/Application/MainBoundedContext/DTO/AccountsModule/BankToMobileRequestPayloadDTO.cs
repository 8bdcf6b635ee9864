/*
 * One typed payload in a bank-to-mobile exchange. It repeats the narration, status and balance
 * figures of BankToMobileRequestDTO's outgoing fields, and PayloadType tells the payloads apart.
 */
namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BankToMobileRequestPayloadDTO : BindingModelBase
    {
        public int PayloadType { get; set; }

        public string Narration { get; set; }

        public string StatusCode { get; set; }

        public string StatusDescription { get; set; }

        public decimal AvailableBalance { get; set; }

        public decimal BookBalance { get; set; }

        public decimal PrincipalBalance { get; set; }

        public decimal InterestBalance { get; set; }

        public decimal LoanLimit { get; set; }
    }
}
