/*
 * Holds the switch's paycode reply: the transaction reference, the amount as a string, the
 * payWithMobileToken value and its lifetime in minutes.
 */
namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    public class InterswitchPaycodeResponseDTO
    {
        public string transactionRef { get; set; }

        public string amount { get; set; }

        public string payWithMobileToken { get; set; }

        public int tokenLifeTimeInMinutes { get; set; }
    }
}
