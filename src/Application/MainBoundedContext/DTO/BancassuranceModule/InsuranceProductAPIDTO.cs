/*
 * Holds a product in platform field names with its list of premiums, which is null until assigned.
 * InsurancePremiumAPIDTO.CopyFrom copies name and code onto a premium.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsuranceProductAPIDTO
    {
        public string guid { get; set; }

        public string name { get; set; }

        public string code { get; set; }

        public List<InsurancePremiumAPIDTO> premiums { get; set; }
    }
}
