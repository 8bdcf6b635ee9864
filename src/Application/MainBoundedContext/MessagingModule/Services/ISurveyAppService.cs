/*
 * Declares the asynchronous contract for surveys and their entries: creating and updating surveys,
 * replacing or removing entries, and paged searches. It also has calls keyed by msisdn that find a
 * survey session and resolve an incoming answer. Every method returns a Task and takes a
 * ServiceHeader last.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MessagingModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public interface ISurveyAppService
    {
        Task<SurveyDTO> AddSurveyAsync(SurveyDTO surveyDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateSurveyAsync(SurveyDTO surveyDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes the survey id and the whole entry list in one call, and returns a bool.
        /// </summary>
        Task<bool> UpdateSurveyEntriesAsync(Guid surveyId, List<SurveyEntryDTO> surveyEntries, ServiceHeader serviceHeader);
        Task<SurveyDTO> FindSurveyAsync(Guid surveyId, ServiceHeader serviceHeader);
        Task<SurveyEntryDTO> FindSurveyEntryAsync(Guid surveyEntryId, ServiceHeader serviceHeader);
        /// <summary>
        /// This overload returns all entries of a survey as a list. The next one returns a single
        /// page filtered by text.
        /// </summary>
        Task<List<SurveyEntryDTO>> FindSurveyEntriesAsync(Guid surveyId, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<SurveyDTO>> FindSurveysAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<SurveyEntryDTO>> FindSurveyEntriesAsync(Guid surveyId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<bool> RemoveSurveyEntriesAsync(List<SurveyEntryDTO> surveyEntries, ServiceHeader serviceHeader);
        /// <summary>
        /// Links a survey to survey groups by their ids, not by DTOs.
        /// </summary>
        Task<bool> UpdateCustomerSurveyEntriesAsync(Guid surveyId, List<Guid> surveyGroupIds, ServiceHeader serviceHeader);
        Task<SurveySessionDTO> FindCustomerSurveySessionAsync(string msisdn, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes the raw message text together with the msisdn and returns a bool, not a DTO.
        /// </summary>
        Task<bool> ResolveSurveyMobileOriginatedAnswerAsync(string msisdn, string message, ServiceHeader serviceHeader);
        /// <summary>
        /// Pages CustomerSurveyEntryDTO results for one survey, narrowed by text and by an int
        /// filter.
        /// </summary>
        Task<PageCollectionInfo<CustomerSurveyEntryDTO>> FindCustomerSurveyEntriesAsync(Guid surveyId, string text, int customerSurveyEntryFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
