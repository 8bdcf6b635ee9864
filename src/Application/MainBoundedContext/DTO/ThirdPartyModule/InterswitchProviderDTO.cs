/*
 * One entry of the switch's provider list, holding code, name and category as strings.
 */
namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    public class InterswitchProviderDTO
    {
        public string code { get; set; }

        public string name { get; set; }

        public string category { get; set; }
    }
}
