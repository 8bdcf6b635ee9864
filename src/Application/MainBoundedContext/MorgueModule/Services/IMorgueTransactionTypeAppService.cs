/*
 * Declares the application-service contract for morgue transaction types, with the same shape as
 * the funeral-home contract. Add returns the stored DTO and update returns a bool; callers can
 * also read a full list, an unfiltered page, a text-filtered page, or a single type by id. Every
 * call is asynchronous and carries a ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public interface IMorgueTransactionTypeAppService
    {
        Task<MorgueTransactionTypeDTO> AddNewMorgueTransactionTypeAsync(MorgueTransactionTypeDTO morgueTransactionTypeDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateMorgueTransactionTypeAsync(MorgueTransactionTypeDTO morgueTransactionTypeDTO, ServiceHeader serviceHeader);
        Task<List<MorgueTransactionTypeDTO>> FindMorgueTransactionTypesAsync(ServiceHeader serviceHeader);
        /// <summary>
        /// Pages without any search filter; use the overload below to filter by text.
        /// </summary>
        Task<PageCollectionInfo<MorgueTransactionTypeDTO>> FindMorgueTransactionTypesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<MorgueTransactionTypeDTO>> FindMorgueTransactionTypesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<MorgueTransactionTypeDTO> FindMorgueTransactionTypeAsync(Guid morgueTransactionTypeId, ServiceHeader serviceHeader);
    }   
}
