/*
 * Wraps a single InsurancePolicyAPIDTO one level down under the member policy, which stays null
 * when unset.
 */
namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsurancePolicyRootAPIDTO
    {
        public InsurancePolicyAPIDTO policy { get; set; }
    }
}
