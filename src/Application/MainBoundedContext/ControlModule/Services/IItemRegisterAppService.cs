/*
 * Declares the contract for maintaining item register entries, the levies attached to each entry,
 * and tariff computation, and every call takes a ServiceHeader last. Entries can be listed whole,
 * paged, paged with an item type filter and text, fetched by Guid in async or blocking form, or
 * matched by code. Levies are read back as ItemRegisterLevyDTO but replaced from a list of
 * LevyDTO.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Domain.MainBoundedContext.AccountsModule;
using Domain.MainBoundedContext.ControlModule;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Definition of the IItemRegisterAppService interface
    /// <summary>
    public interface IItemRegisterAppService
    {
        Task<ItemRegisterDTO> AddNewItemRegisterAsync(ItemRegisterDTO itemRegisterDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateItemRegisterAsync(ItemRegisterDTO itemRegisterDTO, ServiceHeader serviceHeader);
        Task<List<ItemRegisterDTO>> FindItemsRegisterAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<ItemRegisterDTO>> FindItemsRegisterAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<ItemRegisterDTO>> FindItemsRegisterAsync(int itemType, string text, int pageIndex, int pageSize,ServiceHeader serviceHeader);

        ItemRegisterDTO FindItemRegister(Guid itemRegisterId, ServiceHeader serviceHeader);

        Task<ItemRegisterDTO> FindItemRegisterAsync(Guid itemRegisterId, ServiceHeader serviceHeader);

        /// <summary>
        /// Shares its name with the Guid lookup but takes a code string and returns a list, so a
        /// code lookup can yield zero, one or several entries.
        /// </summary>
        Task<List<ItemRegisterDTO>> FindItemRegisterAsync(string code,  ServiceHeader serviceHeader);

        Task<List<ItemRegisterLevyDTO>> FindItemRegisterLeviesAsync(Guid itemRegisterId, ServiceHeader serviceHeader);

        Task<bool> UpdateItemRegisterLeviesAsync(Guid itemRegisterId,List<LevyDTO> levies, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns TariffWrapper results for an entry, given a total value and a debit account
        /// supplied as its id, code and name.
        /// </summary>
        Task<List<TariffWrapper>> ComputeTariffsAsync(Guid itemRegisterId, decimal totalValue, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName,  ServiceHeader serviceHeader);
    }
}
