/*
 * Declares the Task-based contract for risk register records: add, update, fetch one by id, and
 * three FindRiskRegistersAsync overloads. These return either an unpaged List or a
 * PageCollectionInfo page, optionally filtered by text. A ServiceHeader is the final argument
 * throughout.
 */
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface IRiskRegisterAppService
    {
        Task<RiskRegisterDTO> AddRiskRegisterAsync(RiskRegisterDTO riskRegisterDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateRiskRegisterAsync(RiskRegisterDTO riskRegisterDTO, ServiceHeader serviceHeader);

        Task<List<RiskRegisterDTO>> FindRiskRegistersAsync(ServiceHeader serviceHeader);

        Task<RiskRegisterDTO> FindRiskRegisterAsync(Guid riskRegisterId, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<RiskRegisterDTO>> FindRiskRegistersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Text comes before the paging arguments here, the same order the other Task-based
        /// services use.
        /// </summary>
        Task<PageCollectionInfo<RiskRegisterDTO>> FindRiskRegistersAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
