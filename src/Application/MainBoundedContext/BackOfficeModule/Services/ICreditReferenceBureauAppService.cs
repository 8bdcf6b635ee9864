/*
 * Declares the asynchronous operations on credit reference bureau requests and data submissions.
 * Six query kinds (consumer score, credit information, credit report, delinquency status, identity
 * scrub and identity verification) share one pattern: add a query, sync it, record a third-party
 * wallet response, search by status, date range and text in pages, find by id, and page through
 * those that are third-party notifiable within a days cap. Credit information queries also carry
 * child collections that are paged and updated in bulk per query. Data submissions and their
 * histories form a separate set with lookups by id, reference, transaction id or trace number.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ICreditReferenceBureauAppService
    {
        /// <summary>
        /// Returns the added query as a DTO; the sync, wallet-response, search, single-find and
        /// notifiable members that follow recur with the same shapes for the other query kinds.
        /// </summary>
        Task<ConsumerScoreQueryDTO> AddNewConsumerScoreQueryAsync(ConsumerScoreQueryDTO consumerScoreQueryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Sync takes the whole DTO, not an id, and reports success.
        /// </summary>
        Task<Boolean> SyncConsumerScoreQueryAsync(ConsumerScoreQueryDTO consumerScoreQueryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Addressed by id, with the status and the wallet response as raw strings; the isCallback
        /// flag is passed in by the caller, and each of the six query kinds uses this same
        /// four-part signature.
        /// </summary>
        Task<Boolean> UpdateConsumerScoreQueryThirdPartyWalletResponseAsync(Guid consumerScoreQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader);

        /// <summary>
        /// Filters by an integer status, a start and end date and free text, returning one page
        /// given a page index and page size.
        /// </summary>
        Task<PageCollectionInfo<ConsumerScoreQueryDTO>> FindConsumerScoreQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<ConsumerScoreQueryDTO> FindConsumerScoreQueryAsync(Guid consumerScoreQueryId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a page size and an integer days cap but no page index or date range, unlike the
        /// search above.
        /// </summary>
        Task<PageCollectionInfo<ConsumerScoreQueryDTO>> FindThirdPartyNotifiableConsumerScoreQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);

        /// <summary>
        /// Credit information queries have no sync right after add; their sync, child updates and
        /// wallet update come after the child collection reads.
        /// </summary>
        Task<CreditInformationQueryDTO> AddNewCreditInformationQueryAsync(CreditInformationQueryDTO creditInformationQueryDTO, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CreditInformationQueryDTO>> FindCreditInformationQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Entries are paged under a parent credit information query id; the guarantor, metro score
        /// trend, monthly score and stakeholder members below use the same parent id and paging.
        /// </summary>
        Task<PageCollectionInfo<CreditInformationQueryEntryDTO>> FindCreditInformationQueryEntriesAsync(Guid creditInformationQueryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<CreditInformationQueryDTO> FindCreditInformationQueryAsync(Guid creditInformationQueryId, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CreditInformationQueryDTO>> FindThirdPartyNotifiableCreditInformationQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);

        /// <summary>
        /// Account histories hang one level lower, keyed by a credit information query entry id
        /// rather than by the query id.
        /// </summary>
        Task<PageCollectionInfo<CreditInformationQueryEntryAccountHistoryDTO>> FindCreditInformationQueryEntryAccountHistoriesAsync(Guid creditInformationQueryEntryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CreditInformationQueryGuarantorDTO>> FindCreditInformationQueryGuarantorsAsync(Guid creditInformationQueryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CreditInformationQueryMetroScoreTrendDTO>> FindCreditInformationQueryMetroScoreTrendsAsync(Guid creditInformationQueryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CreditInformationQueryMonthlyScoreDTO>> FindCreditInformationQueryMonthlyScoresAsync(Guid creditInformationQueryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CreditInformationQueryStakeholderDTO>> FindCreditInformationQueryStakeholdersAsync(Guid creditInformationQueryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<Boolean> SyncCreditInformationQueryAsync(CreditInformationQueryDTO creditInformationQueryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Each child collection is updated in bulk from a list under the parent query id,
        /// returning one success flag for the whole list.
        /// </summary>
        Task<Boolean> UpdateCreditInformationQueryEntriesAsync(Guid creditInformationQueryId, List<CreditInformationQueryEntryDTO> creditInformationQueryEntryDTOs, ServiceHeader serviceHeader);

        Task<Boolean> UpdateCreditInformationQueryGuarantorsAsync(Guid creditInformationQueryId, List<CreditInformationQueryGuarantorDTO> creditInformationQueryGuarantorDTOs, ServiceHeader serviceHeader);

        Task<Boolean> UpdateCreditInformationQueryMetroScoreTrendsAsync(Guid creditInformationQueryId, List<CreditInformationQueryMetroScoreTrendDTO> creditInformationQueryMetroScoreTrendDTOs, ServiceHeader serviceHeader);

        Task<Boolean> UpdateCreditInformationQueryMonthlyScoresAsync(Guid creditInformationQueryId, List<CreditInformationQueryMonthlyScoreDTO> creditInformationQueryMonthlyScoreDTOs, ServiceHeader serviceHeader);

        Task<Boolean> UpdateCreditInformationQueryStakeholdersAsync(Guid creditInformationQueryId, List<CreditInformationQueryStakeholderDTO> creditInformationQueryStakeholderDTOs, ServiceHeader serviceHeader);

        Task<Boolean> UpdateCreditInformationQueryThirdPartyWalletResponseAsync(Guid creditInformationQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader);

        /// <summary>
        /// Credit report queries follow the common pattern without child collections.
        /// </summary>
        Task<CreditReportQueryDTO> AddNewCreditReportQueryAsync(CreditReportQueryDTO creditReportQueryDTO, ServiceHeader serviceHeader);

        Task<Boolean> UpdateCreditReportQueryThirdPartyWalletResponseAsync(Guid creditReportQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CreditReportQueryDTO>> FindCreditReportQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<CreditReportQueryDTO> FindCreditReportQueryAsync(Guid creditReportQueryId, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CreditReportQueryDTO>> FindThirdPartyNotifiableCreditReportQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);

        Task<Boolean> SyncCreditReportQueryAsync(CreditReportQueryDTO creditReportQueryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Delinquency status queries follow the same pattern; their members are declared in a
        /// different order but with the same signatures.
        /// </summary>
        Task<DelinquencyStatusQueryDTO> AddNewDelinquencyStatusQueryAsync(DelinquencyStatusQueryDTO delinquencyStatusQueryDTO, ServiceHeader serviceHeader);

        Task<Boolean> UpdateDelinquencyStatusQueryThirdPartyWalletResponseAsync(Guid delinquencyStatusQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader);

        Task<Boolean> SyncDelinquencyStatusQueryAsync(DelinquencyStatusQueryDTO delinquencyStatusQueryDTO, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<DelinquencyStatusQueryDTO>> FindDelinquencyStatusQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<DelinquencyStatusQueryDTO> FindDelinquencyStatusQueryAsync(Guid delinquencyStatusQueryId, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<DelinquencyStatusQueryDTO>> FindThirdPartyNotifiableDelinquencyStatusQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);

        /// <summary>
        /// Identity scrub queries add one lookup beyond the common pattern.
        /// </summary>
        Task<IdentityScrubQueryDTO> AddNewIdentityScrubQueryAsync(IdentityScrubQueryDTO identityScrubQueryDTO, ServiceHeader serviceHeader);

        Task<Boolean> SyncIdentityScrubQueryAsync(IdentityScrubQueryDTO identityScrubQueryDTO, ServiceHeader serviceHeader);

        Task<Boolean> UpdateIdentityScrubQueryThirdPartyWalletResponseAsync(Guid identityScrubQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<IdentityScrubQueryDTO>> FindIdentityScrubQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds a scrub query by its string transaction id, next to the overload that takes the
        /// Guid id.
        /// </summary>
        Task<IdentityScrubQueryDTO> FindIdentityScrubQueryAsync(String transactionId, ServiceHeader serviceHeader);

        Task<IdentityScrubQueryDTO> FindIdentityScrubQueryAsync(Guid identityScrubQueryId, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<IdentityScrubQueryDTO>> FindThirdPartyNotifiableIdentityScrubQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);

        /// <summary>
        /// Identity verification mirrors identity scrub, including the string transaction id
        /// lookup, though its members are ordered differently.
        /// </summary>
        Task<IdentityVerificationQueryDTO> AddNewIdentityVerificationQueryAsync(IdentityVerificationQueryDTO identityVerificationQueryDTO, ServiceHeader serviceHeader);

        Task<Boolean> UpdateIdentityVerificationQueryThirdPartyWalletResponseAsync(Guid identityVerificationQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader);

        Task<Boolean> SyncIdentityVerificationQueryAsync(IdentityVerificationQueryDTO identityVerificationQueryDTO, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<IdentityVerificationQueryDTO>> FindIdentityVerificationQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<IdentityVerificationQueryDTO> FindIdentityVerificationQueryAsync(String transactionId, ServiceHeader serviceHeader);

        Task<IdentityVerificationQueryDTO> FindIdentityVerificationQueryAsync(Guid identityVerificationQueryId, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<IdentityVerificationQueryDTO>> FindThirdPartyNotifiableIdentityVerificationQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);

        /// <summary>
        /// Data submissions are not status-filtered or wallet-updated; they are added, updated from
        /// a whole DTO, and found by id, by reference byte, as a due list or in pages.
        /// </summary>
        Task<CreditReferenceBureauDataSubmissionDTO> AddNewCreditReferenceBureauDataSubmissionAsync(CreditReferenceBureauDataSubmissionDTO creditReferenceBureauDataSubmissionDTO, ServiceHeader serviceHeader);

        Task<Boolean> UpdateCreditReferenceBureauDataSubmissionAsync(CreditReferenceBureauDataSubmissionDTO creditReferenceBureauDataSubmissionDTO, ServiceHeader serviceHeader);

        Task<CreditReferenceBureauDataSubmissionDTO> FindCreditReferenceBureauDataSubmissionAsync(Guid creditReferenceBureauDataSubmissionId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a single Byte reference instead of the Guid id.
        /// </summary>
        Task<CreditReferenceBureauDataSubmissionDTO> FindCreditReferenceBureauDataSubmissionAsync(Byte dataRefence, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns a plain list with no paging, unlike the paged listing that follows.
        /// </summary>
        Task<List<CreditReferenceBureauDataSubmissionDTO>> FindDueCreditReferenceBureauDataSubmissionsAsync(ServiceHeader serviceHeader);

        /// <summary>
        /// Pages all submissions with only an index and size, with no text or date filter.
        /// </summary>
        Task<PageCollectionInfo<CreditReferenceBureauDataSubmissionDTO>> FindCreditReferenceBureauDataSubmissionsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// History records are added and updated like submissions, and can be found by a
        /// third-party transaction string or by their own id.
        /// </summary>
        Task<CreditReferenceBureauDataSubmissionHistoryDTO> AddNewCreditReferenceBureauDataSubmissionHistoryAsync(CreditReferenceBureauDataSubmissionHistoryDTO creditReferenceBureauDataSubmissionHistoryDTO, ServiceHeader serviceHeader);

        Task<Boolean> UpdateCreditReferenceBureauDataSubmissionHistoryAsync(CreditReferenceBureauDataSubmissionHistoryDTO creditReferenceBureauDataSubmissionHistoryDTO, ServiceHeader serviceHeader);

        Task<CreditReferenceBureauDataSubmissionHistoryDTO> FindCreditReferenceBureauDataSubmissionHistoryAsync(String thirdPartyTransactionId, ServiceHeader serviceHeader);

        Task<CreditReferenceBureauDataSubmissionHistoryDTO> FindCreditReferenceBureauDataSubmissionHistoryAsync(Guid creditReferenceBureauDataSubmissionHistoryId, ServiceHeader serviceHeader);

        /// <summary>
        /// Two list lookups: by system trace audit number, which can return several histories, or
        /// by the parent submission id.
        /// </summary>
        Task<List<CreditReferenceBureauDataSubmissionHistoryDTO>> FindCreditReferenceBureauDataSubmissionHistoriesAsync(String systemTraceAuditNumber, ServiceHeader serviceHeader);

        Task<List<CreditReferenceBureauDataSubmissionHistoryDTO>> FindCreditReferenceBureauDataSubmissionHistoriesAsync(Guid creditReferenceBureauDataSubmissionId, ServiceHeader serviceHeader);

        /// <summary>
        /// Paged search within one submission by date range and text; the overload after it drops
        /// the submission id and searches all histories.
        /// </summary>
        Task<PageCollectionInfo<CreditReferenceBureauDataSubmissionHistoryDTO>> FindCreditReferenceBureauDataSubmissionHistoriesAsync(Guid creditReferenceBureauDataSubmissionId, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CreditReferenceBureauDataSubmissionHistoryDTO>> FindCreditReferenceBureauDataSubmissionHistoriesAsync(DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Histories also have the notifiable listing with a page size and days cap, matching the
        /// query kinds.
        /// </summary>
        Task<PageCollectionInfo<CreditReferenceBureauDataSubmissionHistoryDTO>> FindThirdPartyNotifiableCreditReferenceBureauDataSubmissionHistoriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);
    }
}
