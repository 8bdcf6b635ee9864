namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    /// <summary>
    /// A policy as the insurance platform keeps it.
    /// </summary>
    public class InsurancePolicyAPIDTO
    {
        public string guid { get; set; }

        public string policy_number { get; set; }

        public string product_code { get; set; }

        public string msisdn { get; set; }

        public string channel { get; set; }

        public string amount_in_cents { get; set; }

        public string status { get; set; }
    }
}
