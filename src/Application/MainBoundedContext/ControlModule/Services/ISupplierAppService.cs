/*
 * Declares the supplier service: adding and updating suppliers, listing them whole, by page or by
 * page filtered on text, fetching one by Id in synchronous or asynchronous form, and updating or
 * reading the supply categories linked to a supplier.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public interface ISupplierAppService
    {
        Task<SupplierDTO> AddNewSupplierAsync(SupplierDTO supplierDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateSupplierAsync(SupplierDTO supplierDTO, ServiceHeader serviceHeader);

        Task<List<SupplierDTO>> FindSuppliersAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<SupplierDTO>> FindSuppliersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<SupplierDTO>> FindSuppliersAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        SupplierDTO FindSupplier(Guid supplierId, ServiceHeader serviceHeader);

        Task<SupplierDTO> FindSupplierAsync(Guid supplierId, ServiceHeader serviceHeader);

        /// <summary>
        /// Passes a whole list of supply categories for one supplier in a single call.
        /// </summary>
        Task<bool> UpdateSupplyCategoriesAsync(Guid supplierId, List<SupplyCategoryDTO> supplyCategories, ServiceHeader serviceHeader);

        Task<List<SupplyCategoryDTO>> FindSupplyCategoriesAsync(Guid supplierId, ServiceHeader serviceHeader);
    }
}
