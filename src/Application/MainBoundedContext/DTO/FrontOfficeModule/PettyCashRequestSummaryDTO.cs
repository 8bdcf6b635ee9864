/*
 * Holds only an Amount and, unlike PettyCashRequestDTO, does not derive from BindingModelBase.
 */
namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class PettyCashRequestSummaryDTO
    {
        public decimal Amount { get; set; }
    }
}
