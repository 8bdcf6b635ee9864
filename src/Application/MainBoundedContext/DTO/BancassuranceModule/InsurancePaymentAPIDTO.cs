/*
 * Holds a payment in the platform's field names with every value as a string, so amount and
 * paymentDate must be parsed before any arithmetic or date use.
 */
namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsurancePaymentAPIDTO
    {
        public string guid { get; set; }

        public string externalReference { get; set; }

        public string amount { get; set; }

        public string mnoTransactionNumber { get; set; }

        public string paymentStatus { get; set; }

        public string paymentDate { get; set; }
    }
}
