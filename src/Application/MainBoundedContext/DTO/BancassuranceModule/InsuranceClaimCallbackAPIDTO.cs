/*
 * Holds a claim callback's fields, all as strings, including msisdn and name, which
 * InsuranceClaimAPIDTO lacks.
 */
namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsuranceClaimCallbackAPIDTO
    {
        public string guid { get; set; }

        public string customer_id { get; set; }

        public string msisdn { get; set; }

        public string name { get; set; }

        public string status { get; set; }
    }
}
