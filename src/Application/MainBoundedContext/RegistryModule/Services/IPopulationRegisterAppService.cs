/*
 * Declares the contract for population register queries in two parallel forms, a regular
 * PopulationRegisterQueryDTO and an AdhocPopulationRegisterQueryDTO, each with add, authorize,
 * sync, re-query, third-party response update and find operations. Most members are synchronous;
 * only the two third-party response updaters for each form return a Task. Queries are identified
 * by Guid, and every member takes a ServiceHeader last.
 */
namespace Application.MainBoundedContext.RegistryModule.Services
{
    using System;
    using System.Threading.Tasks;
    using DTO;
    using DTO.RegistryModule;
    using Infrastructure.Crosscutting.Framework.Utils;

    public interface IPopulationRegisterAppService
    {
        PopulationRegisterQueryDTO AddNewPopulationRegisterQuery(PopulationRegisterQueryDTO populationRegisterQueryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// The authorization option is passed as an int alongside the DTO, and the outcome is
        /// reported as a bool.
        /// </summary>
        bool AuthorizePopulationRegisterQuery(PopulationRegisterQueryDTO populationRegisterQueryDTO, int populationRegisterQueryAuthOption, ServiceHeader serviceHeader);

        bool SyncPopulationRegisterQueryResponse(PopulationRegisterQueryDTO populationRegisterQueryDTO, ServiceHeader serviceHeader);

        bool ReQueryPopulationRegisterQuery(PopulationRegisterQueryDTO populationRegisterQueryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Updates by query id rather than by DTO, taking the third-party response as a plain
        /// string.
        /// </summary>
        Task<bool> UpdatePopulationRegisterQueryThirdPartyResponseAsync(Guid populationRegisterQueryId, string thirdPartyResponse, ServiceHeader serviceHeader);

        /// <summary>
        /// The wallet variant adds a separate status string next to the response text.
        /// </summary>
        Task<bool> UpdatePopulationRegisterQueryThirdPartyWalletResponseAsync(Guid populationRegisterQueryId, string status, string thirdPartyWalletResponse, ServiceHeader serviceHeader);

        PopulationRegisterQueryDTO FindPopulationRegisterQuery(Guid populationRegisterQueryId, ServiceHeader serviceHeader);

        /// <summary>
        /// Paged search filtered by an int status, a start and end DateTime, free text and an int
        /// filter.
        /// </summary>
        PageCollectionInfo<PopulationRegisterQueryDTO> FindPopulationRegisterQueries(int status, DateTime startDate, DateTime endDate, string text,
            int populationRegisterFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike the dated search this takes no page index, only a page size, plus an int daysCap.
        /// </summary>
        PageCollectionInfo<PopulationRegisterQueryDTO> FindThirdPartyNotifiablePopulationRegisterQueries(string text, int populationRegisterFilter, 
            int pageSize, int daysCap, ServiceHeader serviceHeader);

        /// <summary>
        /// The ad hoc members from here on mirror the regular ones parameter for parameter,
        /// swapping in the ad hoc DTO or id.
        /// </summary>
        AdhocPopulationRegisterQueryDTO AddNewAdhocPopulationRegisterQuery(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader);

        bool AuthorizeAdhocPopulationRegisterQuery(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, int populationRegisterQueryAuthOption, ServiceHeader serviceHeader);

        bool SyncAdhocPopulationRegisterQueryResponse(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader);

        bool ReQueryAdhocPopulationRegisterQuery(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateAdhocPopulationRegisterQueryThirdPartyResponseAsync(Guid adhocPopulationRegisterQueryId, string thirdPartyResponse, ServiceHeader serviceHeader);

        Task<bool> UpdateAdhocPopulationRegisterQueryThirdPartyWalletResponseAsync(Guid adhocPopulationRegisterQueryId, string status, string thirdPartyWalletResponse, ServiceHeader serviceHeader);

        AdhocPopulationRegisterQueryDTO FindAdhocPopulationRegisterQuery(Guid adhocPopulationRegisterQueryId, ServiceHeader serviceHeader);

        PageCollectionInfo<AdhocPopulationRegisterQueryDTO> FindAdhocPopulationRegisterQueries(int status, DateTime startDate, DateTime endDate, 
            string text, int populationRegisterFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<AdhocPopulationRegisterQueryDTO> FindThirdPartyNotifiableAdhocPopulationRegisterQueries(string text, int populationRegisterFilter,
            int pageSize, int daysCap, ServiceHeader serviceHeader);
    }
}
