/*
 * Holds only an Amount and, unlike PettyCashRequisitionDTO, does not derive from BindingModelBase.
 */
namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class PettyCashRequisitionSummaryDTO
    {
        public decimal Amount { get; set; }
    }
}
