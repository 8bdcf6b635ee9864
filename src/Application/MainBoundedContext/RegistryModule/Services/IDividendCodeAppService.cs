/*
 * Declares operations to add, update, page through by text filter and fetch dividend codes as
 * DividendCodeDTO objects. The first three return Tasks, and the lookup by id is synchronous.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;

using Infrastructure.Crosscutting.Framework.Utils;

using System;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IDividendCodeAppService
    {
        Task<DividendCodeDTO> AddNewDividendCodeAsync(DividendCodeDTO dividendCodeDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateDividendCodeAsync(DividendCodeDTO dividendCodeDTO, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<DividendCodeDTO>> FindDividendCodesAsync(string text,
            int pageIndex, int pageSize, ServiceHeader serviceHeader);

        DividendCodeDTO FindDividendCode(Guid dividendCodeId, ServiceHeader serviceHeader);
    }
}
