namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    /// <summary>
    /// A premium of an insurance product, carrying the product's name and code.
    /// </summary>
    public class InsurancePremiumAPIDTO
    {
        public string guid { get; set; }

        public string product_guid { get; set; }

        public string amount_in_cents { get; set; }

        public string product_name { get; set; }

        public string product_code { get; set; }

        public void CopyFrom(InsuranceProductAPIDTO insuranceProductAPIDTO)
        {
            product_name = insuranceProductAPIDTO.name;
            product_code = insuranceProductAPIDTO.code;
        }
    }
}
