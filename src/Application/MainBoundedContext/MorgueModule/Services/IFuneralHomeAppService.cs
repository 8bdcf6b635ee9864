/*
 * Declares the application-service contract for funeral homes. Callers can add one and get the
 * stored DTO back, update one and get a bool result, or read them as a full list, a plain page, a
 * text-filtered page, or a single record by id. Each call is asynchronous and carries a
 * ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public interface IFuneralHomeAppService
    {
        Task<FuneralHomeDTO> AddNewFuneralHomeAsync(FuneralHomeDTO funeralHomeDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateFuneralHomeAsync(FuneralHomeDTO funeralHomeDTO, ServiceHeader serviceHeader);
        Task<List<FuneralHomeDTO>> FindFuneralHomesAsync(ServiceHeader serviceHeader);
        Task<PageCollectionInfo<FuneralHomeDTO>> FindFuneralHomesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<FuneralHomeDTO>> FindFuneralHomesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<FuneralHomeDTO> FindFuneralHomeAsync(Guid funeralHomeId, ServiceHeader serviceHeader);
    }   
}
