/*
 * Declares a single query that returns income adjustments as a list of DTOs for the given
 * ServiceHeader.
 */
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface IIncomeAdjustmentAppService
    {
        List<IncomeAdjustmentDTO> FindIncomeAdjustments(ServiceHeader serviceHeader);
    }
}
