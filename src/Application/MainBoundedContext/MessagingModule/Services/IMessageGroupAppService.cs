/*
 * Contract for managing message groups and the targets they reach: creating and updating groups
 * alone or together with a target list, replacing only the targets, finding groups whole, paged or
 * by text, listing a group's targets and the customers it covers, and parsing a quick-alert import
 * file.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public interface IMessageGroupAppService
    {
        /// <summary>
        /// Returns the created group as a DTO; the overload below also takes targets but reports
        /// only success.
        /// </summary>
        MessageGroupDTO AddNewMessageGroup(MessageGroupDTO messageGroupDTO, ServiceHeader serviceHeader);

        bool AddNewMessageGroup(MessageGroupDTO messageGroupDTO, List<MessageGroupTargetDTO> messageGroupTargets, bool honorDeletes, ServiceHeader serviceHeader);

        bool UpdateMessageGroup(MessageGroupDTO messageGroupDTO, ServiceHeader serviceHeader);

        bool UpdateMessageGroup(MessageGroupDTO messageGroupDTO, List<MessageGroupTargetDTO> messageGroupTargets, bool honorDeletes, ServiceHeader serviceHeader);

        bool UpdateMessageGroupTargets(Guid messageGroupId, List<MessageGroupTargetDTO> messageGroupTargets, bool honorDeletes, ServiceHeader serviceHeader);

        List<MessageGroupDTO> FindMessageGroups(ServiceHeader serviceHeader);

        /// <summary>
        /// pageIndex and pageSize pick one page of groups; the overload after it narrows the same
        /// paging with a text filter.
        /// </summary>
        PageCollectionInfo<MessageGroupDTO> FindMessageGroups(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<MessageGroupDTO> FindMessageGroups(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        MessageGroupDTO FindMessageGroup(Guid messageGroupId, ServiceHeader serviceHeader);

        List<MessageGroupTargetDTO> FindMessageGroupTargets(Guid messageGroupId, ServiceHeader serviceHeader);

        /// <summary>
        /// Pages the customers of one group, narrowed by text and by an integer customerFilter.
        /// </summary>
        PageCollectionInfo<CustomerDTO> FindCustomersByMessageGroupId(Guid messageGroupId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        BatchImportParseInfo ParseQuickAlertImport(string fileName, int messageCategory, ServiceHeader serviceHeader);
    }
}
