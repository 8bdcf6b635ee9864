namespace Application.MainBoundedContext.RegistryModule.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DTO;
    using DTO.RegistryModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;

    /// <summary>
    /// Contract for loan product exemptions and their per-customer entries. Most members return
    /// tasks, but the two Fetch members return lists directly, so callers that cannot await use
    /// those.
    /// </summary>
    public interface ILoanProductExemptionAppService
    {
        Task<LoanProductExemptionDTO> AddNewLoanProductExemptionAsync(LoanProductExemptionDTO loanProductExemptionDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Overload that carries the entry list together with the exemption in one call.
        /// AddNewLoanProductExemptionEntryAsync adds entries one at a time instead.
        /// </summary>
        Task<LoanProductExemptionDTO> AddNewLoanProductExemptionAsync(LoanProductExemptionDTO loanProductExemptionDTO,
            List<LoanProductExemptionEntryDTO> loanProductExemptionEntryDTOs, ServiceHeader serviceHeader);

        Task<bool> UpdateLoanProductExemptionAsync(LoanProductExemptionDTO loanProductExemptionDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateLoanProductExemptionAsync(LoanProductExemptionDTO loanProductExemptionDTO,
            List<LoanProductExemptionEntryDTO> loanProductExemptionEntryDTOs, ServiceHeader serviceHeader);

        Task<LoanProductExemptionEntryDTO> AddNewLoanProductExemptionEntryAsync(LoanProductExemptionEntryDTO loanProductExemptionEntryDTO, ServiceHeader serviceHeader);

        Task<bool> RemoveLoanProductExemptionEntriesAsync(List<LoanProductExemptionEntryDTO> loanProductExemptionEntryDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the exemption by its id rather than as a DTO, so the caller needs only the key and
        /// the entry list.
        /// </summary>
        Task<bool> UpdateLoanProductExemptionEntryCollectionAsync(Guid loanProductExemptionId, List<LoanProductExemptionEntryDTO> loanProductExemptionEntryCollection, ServiceHeader serviceHeader);

        Task<List<LoanProductExemptionDTO>> FindLoanProductExemptionsAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<LoanProductExemptionDTO>> FindLoanProductExemptionsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<LoanProductExemptionDTO> FindLoanProductExemptionAsync(Guid loanProductExemptionId, ServiceHeader serviceHeader);

        Task<List<LoanProductExemptionEntryDTO>> FindLoanProductExemptionEntriesByLoanProductExemptionIdAsync(Guid loanProductExemptionId, ServiceHeader serviceHeader);

        /// <summary>
        /// customerFilter is a plain int, not an enum, so the compiler does not check which values
        /// are passed.
        /// </summary>
        Task<PageCollectionInfo<LoanProductExemptionEntryDTO>> FindLoanProductExemptionEntriesByLoanProductExemptionIdAsync(Guid loanProductExemptionId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<List<LoanProductExemptionEntryDTO>> FindLoanProductExemptionEntriesByCustomerIdAsync(Guid customerId, ServiceHeader serviceHeader);

        Task<List<LoanProductExemptionEntryDTO>> FindLoanProductExemptionEntriesByCustomerIdAndLoanProductIdAsync(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader);

        /// <summary>
        /// Synchronous lookup narrowed by both customer and loan product.
        /// FetchCachedCustomerLoanProductExemptions below takes the same arguments.
        /// </summary>
        List<LoanProductExemptionEntryDTO> FetchCustomerLoanProductExemptions(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader);

        /// <summary>
        /// This function fetches all the Customer's loan product exemptions and returns them as a list of DTOs. The loan product exemptions are retrieved from 
        /// the cache if they are already in the cache. If they are not in the cache, the function retrieves them from the database and caches them before 
        /// returning them.
        /// </summary>
        /// <param name="customerId">The unique identifier for the Customer whose loan product exemptions are to be fetched.</param>
        /// <param name="loanProductId">The unique identifier for the loan product to be used for fetching the loan product exemptions.</param>
        /// <param name="serviceHeader">The Service Header object containing information about the service such as name, user, session, etc.</param>
        /// <returns>Returns a list of LoanProductExemptionEntryDTO objects containing the loan product exemptions for the specified Customer.</returns>
        List<LoanProductExemptionEntryDTO> FetchCachedCustomerLoanProductExemptions(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader);
    }
}
