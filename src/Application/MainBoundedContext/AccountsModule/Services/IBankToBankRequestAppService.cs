using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;

// ReSharper disable once CheckNamespace
namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IBankToBankRequestAppService
    {
        /// <summary>
        /// Adds the new bank to bank request asynchronous.
        /// </summary>
        /// <param name="bankToBankRequestDTO">The BankToBankRequestDTO.</param>
        ///  <param name="autoMatch">The auto match.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>The BankToBankRequest DTO.</returns>
        Task<BankToBankRequestDTO> AddNewBankToBankRequestAsync(BankToBankRequestDTO bankToBankRequestDTO, bool autoMatch, ServiceHeader serviceHeader);

        /// <summary>
        /// Adds the new bank to bank request asynchronous.
        /// </summary>
        /// <param name="bankToBankRequestDTO">The BankToBankRequestDTO.</param>
        /// <param name="bankToBankRequestEntryDTOs">The bank to bank request entry DT os.</param>
        ///  <param name="autoMatch">The auto match.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>The BankToBankRequest DTO.</returns>
        Task<BankToBankRequestDTO> AddNewBankToBankRequestAsync(BankToBankRequestDTO bankToBankRequestDTO, List<BankToBankRequestEntryDTO> bankToBankRequestEntryDTOs, bool autoMatch, ServiceHeader serviceHeader);

        /// <summary>
        /// Updates the BankToBankRequest asynchronous.
        /// </summary>
        /// <param name="bankToBankRequestDTO">The BankToBankRequestDTO.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        ///   <c>true</c> if BankToBankRequest is updated successfully, otherwise <c>false</c>.
        /// </returns>
        Task<bool> UpdateBankToBankRequestAsync(BankToBankRequestDTO bankToBankRequestDTO, ServiceHeader serviceHeader);


        /// <summary>
        /// Audits the BankToBankRequest reconciliation asynchronous.
        /// </summary>
        /// <param name="bankToBankRequestDTO">The BankToBankRequestDTO.</param>
        /// <param name="requestAuthOption">The request authentication option.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        ///   <c>true</c> if BankToBankRequest is audited successfully, otherwise <c>false</c>.
        /// </returns>
        Task<bool> AuditBankToBankRequestReconciliationAsync(BankToBankRequestDTO bankToBankRequestDTO, int requestAuthOption, ServiceHeader serviceHeader);

        /// <summary>
        /// Accepts the bank to bank request asynchronous.
        /// </summary>
        /// <param name="bankToBankRequestDTO">The bank to bank request dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        Task<bool> ReconcileBankToBankRequestAsync(BankToBankRequestDTO bankToBankRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Unposts the BankToBankRequest.
        /// </summary>
        /// <param name="bankToBankRequestId">The BankToBankRequest ID to Unpost.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        Task<bool> UnPostBankToBankRequestAsync(Guid bankToBankRequestId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds all BankToBankRequest objects.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A <see cref="List{BankToBankRequestDTO}"/> of all <see cref="BankToBankRequestDTO"/> objects.</returns>
        Task<List<BankToBankRequestDTO>> FindBankToBankRequestsAsync(ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the bank to bank request asynchronous.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="text">The text.</param>
        /// <param name="bankToBankRequestFilter">The bank to bank request filter.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        Task<PageCollectionInfo<BankToBankRequestDTO>> FindBankToBankRequestsAsync(int status, DateTime startDate, DateTime endDate, string text, int bankToBankRequestFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the bank to bank request asynchronous.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="recordStatus">The record status.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="text">The text.</param>
        /// <param name="bankToBankRequestFilter">The bank to bank request filter.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        Task<PageCollectionInfo<BankToBankRequestDTO>> FindBankToBankRequestsAsync(int status, int recordStatus, DateTime startDate, DateTime endDate, string text, int bankToBankRequestFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the bank to bank request asynchronous.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="text">The text.</param>
        /// <param name="bankToBankRequestFilter">The bank to bank request filter.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        Task<PageCollectionInfo<BankToBankRequestDTO>> FindBankToBankRequestsAsync(DateTime startDate, DateTime endDate, string text, int bankToBankRequestFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the BankToBankRequestDTO.
        /// </summary>
        /// <param name="bankToBankRequestId">The BankToBankRequest ID.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A <see cref="BankToBankRequestDTO"/> of all <see cref="BankToBankRequestDTO"/> objects.</returns>
        Task<BankToBankRequestDTO> FindBankToBankRequestAsync(Guid bankToBankRequestId, ServiceHeader serviceHeader);

        /// <summary>
        /// Posts the BankToBankRequest asynchronous.
        /// </summary>
        /// <param name="bankToBankRequestId">The BankToBankRequest ID to post.</param>
        /// <param name="moduleNavigationItemCode">The module navigation item code.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        Task<bool> PostBankToBankRequestAsync(Guid bankToBankRequestId, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        #region BankToBankRequestEntry

        /// <summary>
        /// Adds the new BankToBankRequestEntry asynchronously.
        /// </summary>
        /// <param name="bankToBankRequestEntryDTO">The BankToBankRequestEntryDTO.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>The BankToBankRequestEntryDTO.</returns>
        Task<BankToBankRequestEntryDTO> AddNewBankToBankRequestEntryAsync(BankToBankRequestEntryDTO bankToBankRequestEntryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Removes the BankToBankRequestEntries asynchronously.
        /// </summary>
        /// <param name="bankToBankRequestEntryDTOs">The collection of BankToBankRequestEntryDTOs.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns><c>true</c> if the BankToBankRequestEntryDTOs are removed successfully, otherwise <c>false</c>.</returns>
        Task<bool> RemoveBankToBankRequestEntriesAsync(List<BankToBankRequestEntryDTO> bankToBankRequestEntryDTOs, ServiceHeader serviceHeader);


        /// <summary>
        /// Updates the BankToBankRequestEntry collection asynchronous.
        /// </summary>
        /// <param name="bankToBankRequestId">The bank to bank request id.</param>
        /// <param name="bankToBankRequestEntryCollection">The bank to bank request entry dt os.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        Task<bool> UpdateBankToBankRequestEntryCollectionAsync(Guid bankToBankRequestId, List<BankToBankRequestEntryDTO> bankToBankRequestEntryCollection, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the BankToBankRequestEntry by the BankToBankRequest id asynchronously.
        /// </summary>
        /// <param name="bankToBankRequestId">The BankToBankRequest ID.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A collection of <see cref="BankToBankRequestEntryDTO"/> objects.</returns>
        Task<List<BankToBankRequestEntryDTO>> FindBankToBankRequestEntriesByBankToBankRequestIdAsync(Guid bankToBankRequestId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the BankToBankRequestEntry by BankToBankRequest ID asynchronously.
        /// </summary>
        /// <param name="bankToBankRequestId">The BankToBankRequest ID.</param>
        /// <param name="status">The status.</param>
        /// <param name="text">The text.</param>
        /// <param name="bankToBankRequestEntryFilter">The bank to bank request entry filter.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        Task<PageCollectionInfo<BankToBankRequestEntryDTO>> FindBankToBankRequestEntriesByBankToBankRequestIdAsync(Guid bankToBankRequestId, int status, string text, int bankToBankRequestEntryFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);


        /// <summary>
        /// Finds the queable bank to bank requests.
        /// </summary>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="daysCap">The days cap.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        Task<PageCollectionInfo<BankToBankRequestDTO>> FindQueableBankToBankRequestsAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);

        #endregion


        #region Import

        /// <summary>
        /// Parses the import file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="autoMatch">The auto match.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        Task<bool> ParseBankToBankRequestsImportAsync(string fileName, bool autoMatch, ServiceHeader serviceHeader);

        #endregion
    }
}
