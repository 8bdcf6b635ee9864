/*
 * Holds the switch's reply to a transfer: reference, amount, status, response code and message,
 * all as strings with no parsing here.
 */
namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    public class InterswitchTransactionResponseDTO
    {
        public string reference { get; set; }

        public string amount { get; set; }

        public string status { get; set; }

        public string responseCode { get; set; }

        public string responseMessage { get; set; }
    }
}
