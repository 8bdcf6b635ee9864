/*
 * Declares arrears recovery driven by one refund batch entry, returning whether any recovery
 * journals were saved.
 */
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface IRecurringBatchAppService
    {
        bool RecoverArrears(RefundBatchEntryDTO refundBatchEntryDTO, ServiceHeader serviceHeader);
    }
}
