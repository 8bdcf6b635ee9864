/*
 * Declares the contract for creating, updating, querying and approving invoices and their item
 * lines, and every call takes a ServiceHeader as its last argument. Reads come in three shapes: a
 * full list, a page wrapped in PageCollectionInfo and optionally filtered by text, and a single
 * invoice by Guid in both async and blocking forms. Approval goes through AuthorizeInvoiceAsync
 * and InitiateWorkflowAsync. Item calls address lines by the owning invoice's id or by a goods
 * received note item id.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Domain.MainBoundedContext.AccountsModule;
using Domain.MainBoundedContext.ControlModule;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Definition of the IInvoiceAppService interface
    /// <summary>
    public interface IInvoiceAppService
    {
        Task<InvoiceDTO> AddNewInvoiceAsync(InvoiceDTO invoiceDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateInvoiceAsync(InvoiceDTO invoiceDTO, ServiceHeader serviceHeader);

        Task<List<InvoiceDTO>> FindInvoicesAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<InvoiceDTO>> FindInvoicesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<InvoiceDTO>> FindInvoicesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<InvoiceDTO> FindInvoiceAsync(Guid invoiceId, ServiceHeader serviceHeader);

        InvoiceDTO FindInvoice(Guid invoiceId, ServiceHeader serviceHeader);

        /// <summary>
        /// Filters by an integer record status within a start and end date range, plus free text,
        /// and returns one page.
        /// </summary>
        Task<PageCollectionInfo<InvoiceDTO>> FindInvoicesByRecordStatusAsync(Int32 recordStatus, DateTime startDate, DateTime endDate, String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);


        /// <summary>
        /// Takes a module navigation item code as well as the integer approval option. The
        /// authorize methods of the purchase order, purchase requisition and requisition contracts
        /// take only the id and the approval option.
        /// </summary>
        Task<bool> AuthorizeInvoiceAsync(Guid invoiceId, Int32 approvalOption, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader);

        Task<bool> UpdateInvoiceItemsAsync(Guid invoiceItemId, List<InvoiceItemDTO> invoiceItems, ServiceHeader serviceHeader);

        Task<List<InvoiceItemDTO>> FindInvoiceItemsByInvoiceIdAsync(Guid invoiceId, ServiceHeader serviceHeader);

        /// <summary>
        /// This is the only item query here that is keyed on something other than the invoice, in
        /// this case a goods received note item id.
        /// </summary>
        Task<List<InvoiceItemDTO>> FindInvoiceItemsByGoodsReceivedNoteItemIdAsync(Guid goodsReceivedNoteItemId, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<InvoiceItemDTO>> FindInvoiceItemsByInvoiceIdFilterInPageAsync(Guid invoiceId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<List<InvoiceItemDTO>> FindInvoiceItemsAsync(ServiceHeader serviceHeader);

        Task<bool> RemoveInvoiceItemAsync(List<InvoiceItemDTO> invoiceItems, ServiceHeader serviceHeader);
    }
}
