using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Supplier Type
    /// </summary>
    public interface ISupplierTypeAppService
    {
        /// <summary>
        /// Add a new Supplier Type.
        /// </summary>
        /// <param name="supplierTypeDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        SupplierTypeDTO AddNewSupplierType(SupplierTypeDTO supplierTypeDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Update a Supplier Type.
        /// </summary>
        /// <param name="supplierTypeDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        bool UpdateSupplierType(SupplierTypeDTO supplierTypeDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// List all Supplier Types
        /// </summary>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        List<SupplierTypeDTO> FindSupplierTypes(ServiceHeader serviceHeader);

        /// <summary>
        /// Searching Supplier Types paging
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        PageCollectionInfo<SupplierTypeDTO> FindSupplierTypes(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Searching Supplier Types paging with criteria
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        PageCollectionInfo<SupplierTypeDTO> FindSupplierTypes(String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Find Supplier Type
        /// </summary>
        /// <param name="supplierTypeId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        SupplierTypeDTO FindSupplierType(Guid supplierTypeId, ServiceHeader serviceHeader);
    }
}
