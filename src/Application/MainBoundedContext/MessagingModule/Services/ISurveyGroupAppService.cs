/*
 * Declares survey group operations. Most return a Task, and a few have synchronous twins. A group
 * can be saved on its own or together with a list of SurveyGroupTargetDTO, and every target list
 * comes with an honorDeletes flag. Queries cover groups, their targets, and customers found
 * through a group, returned as registry-module CustomerDTO objects. Every method takes a
 * ServiceHeader last.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public interface ISurveyGroupAppService
    {
        Task<SurveyGroupDTO> AddNewSurveyGroupAsync(SurveyGroupDTO surveyGroupDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// This overload returns only a bool, not the saved group, unlike the single-argument form
        /// above.
        /// </summary>
        Task<bool> AddNewSurveyGroupAsync(SurveyGroupDTO surveyGroupDTO, List<SurveyGroupTargetDTO> surveyGroupTargets, bool honorDeletes, ServiceHeader serviceHeader);
        Task<bool> UpdateSurveyGroupAsync(SurveyGroupDTO surveyGroupDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateSurveyGroupAsync(SurveyGroupDTO surveyGroupDTO, List<SurveyGroupTargetDTO> surveyGroupTargets, bool honorDeletes, ServiceHeader serviceHeader);
        /// <summary>
        /// Sets the targets of an existing group by its id, without passing the group DTO.
        /// </summary>
        Task<bool> UpdateSurveyGroupTargetsAsync(Guid surveyGroupId, List<SurveyGroupTargetDTO> surveyGroupTargets, bool honorDeletes, ServiceHeader serviceHeader);
        /// <summary>
        /// There are three overloads: the whole list, a plain page, and a page filtered by text.
        /// </summary>
        Task<List<SurveyGroupDTO>> FindSurveyGroupsAsync(ServiceHeader serviceHeader);
        Task<PageCollectionInfo<SurveyGroupDTO>> FindSurveyGroupsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<SurveyGroupDTO>> FindSurveyGroupsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<SurveyGroupDTO> FindSurveyGroupAsync(Guid surveyGroupId, ServiceHeader serviceHeader);
        /// <summary>
        /// Synchronous counterpart of FindSurveyGroupAsync with the same arguments. The customer
        /// and target lookups below come in the same async and sync pairs.
        /// </summary>
        SurveyGroupDTO FindSurveyGroup(Guid surveyGroupId, ServiceHeader serviceHeader);
        /// <summary>
        /// Pages the customers tied to the group, narrowed by text and by an int customer filter.
        /// </summary>
        Task<PageCollectionInfo<CustomerDTO>> FindCustomersBySurveyGroupIdAsync(Guid surveyGroupId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<CustomerDTO> FindCustomersBySurveyGroupId(Guid surveyGroupId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<List<SurveyGroupTargetDTO>> FindSurveyGroupTargetsAsync(Guid surveyGroupId, ServiceHeader serviceHeader);
        List<SurveyGroupTargetDTO> FindSurveyGroupTargets(Guid surveyGroupId, ServiceHeader serviceHeader);
    }
}
