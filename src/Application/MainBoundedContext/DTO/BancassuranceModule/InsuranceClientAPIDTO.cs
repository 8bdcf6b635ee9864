/*
 * Fields keep the platform's own lower-case and underscore names. The flags arrive as bools, while
 * dob stays a string, so parsing it into a date is up to the caller.
 */
namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    /// <summary>
    /// A customer as the insurance platform keeps it.
    /// </summary>
    public class InsuranceClientAPIDTO
    {
        public string guid { get; set; }

        public string name { get; set; }

        public string mobile { get; set; }

        public string nationalId { get; set; }

        public string dob { get; set; }

        public bool active { get; set; }

        public bool agent { get; set; }

        /// <summary>
        /// payment_method is free text with no fixed set of values here.
        /// </summary>
        public string payment_method { get; set; }

        public bool accept_loyalty { get; set; }

        public bool accept_agent_loyalty { get; set; }

        public bool has_wallet { get; set; }

        public bool claim_high_risk { get; set; }
    }
}
