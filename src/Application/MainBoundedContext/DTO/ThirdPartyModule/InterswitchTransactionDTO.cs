/*
 * One transaction as reported by a status query. Its amount, status, response code and date are
 * all kept as strings, and nothing here parses or checks them.
 */
namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    public class InterswitchTransactionDTO
    {
        public string reference { get; set; }

        public string amount { get; set; }

        public string provider { get; set; }

        public string receiverAccount { get; set; }

        public string status { get; set; }

        public string responseCode { get; set; }

        public string transactionDate { get; set; }
    }
}
