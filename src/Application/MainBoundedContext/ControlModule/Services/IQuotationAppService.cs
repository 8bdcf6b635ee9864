/*
 * Declares the contract for supplier quotations and their item lines, and every call is
 * asynchronous and takes a ServiceHeader last. Quotations are created, updated, listed, paged by
 * text, by supplier or by date range, and fetched by Guid. Lines are replaced from a list under a
 * quotation, read whole or by quotation, paged with text, and removed either as a list or by one
 * Guid.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Domain.MainBoundedContext.AccountsModule;
using Domain.MainBoundedContext.ControlModule;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Definition of the IQuotationAppService interface
    /// <summary>
    public interface IQuotationAppService
    {
        Task<QuotationDTO> AddNewQuotationAsync(QuotationDTO quotationDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateQuotationAsync(QuotationDTO quotationDTO, ServiceHeader serviceHeader);

        Task<List<QuotationDTO>> FindQuotationsAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<QuotationDTO>> FindQuotationsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<QuotationDTO>> FindQuotationsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// The enforceValidity flag lets a caller switch a validity rule for this supplier query;
        /// no other quotation query takes it.
        /// </summary>
        Task<PageCollectionInfo<QuotationDTO>> FindQuotationsBySupplierIdAsync(Guid supplierId, string text, int pageIndex, int pageSize,bool enforceValidity, ServiceHeader serviceHeader);

        /// <summary>
        /// This date-range overload takes no record status, unlike the date-range queries in the
        /// purchase order, purchase requisition and requisition contracts.
        /// </summary>
        Task<PageCollectionInfo<QuotationDTO>> FindQuotationsAsync(DateTime startDate, DateTime endDate, String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<QuotationDTO> FindQuotationAsync(Guid quotationId, ServiceHeader serviceHeader);

        Task<bool> UpdateQuotationItemsAsync(Guid quotationId, List<QuotationItemDTO> quotationItems, ServiceHeader serviceHeader);

        Task<List<QuotationItemDTO>> FindQuotationItemsAsync(ServiceHeader serviceHeader);

        Task<List<QuotationItemDTO>> FindQuotationItemsByQuotationIdAsync(Guid quotationId, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<QuotationItemDTO>> FindQuotationItemsByQuotationIdFilterInPageAsync(Guid quotationId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<bool> RemoveQuotationItemAsync(List<QuotationItemDTO> quotationItems, ServiceHeader serviceHeader);

        Task<bool> RemoveQuotationItemAsync(Guid quotationItemId, ServiceHeader serviceHeader);
    }
}
