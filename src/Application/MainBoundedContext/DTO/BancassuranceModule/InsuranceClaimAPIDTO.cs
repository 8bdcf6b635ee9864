/*
 * Holds a claim as the insurance platform keeps it, in lower-case, underscore field names, with
 * every value, status included, as a string.
 */
namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsuranceClaimAPIDTO
    {
        public string guid { get; set; }

        public string customer_id { get; set; }

        public string benefit_type { get; set; }

        public string status { get; set; }
    }
}
