/*
 * Declares synchronous writes and lookups for RelationshipManagerDTO records, and each method
 * takes a ServiceHeader last. The three FindRelationshipManagers overloads return an unpaged list,
 * a plain page, or a page narrowed by text and by int type and filter arguments.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MessagingModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public interface IRelationshipManagerAppService
    {
        RelationshipManagerDTO AddNewRelationshipManager(RelationshipManagerDTO relationshipManagerDTO, ServiceHeader serviceHeader);
        bool UpdateRelationshipManager(RelationshipManagerDTO relationshipManagerDTO, ServiceHeader serviceHeader);
        List<RelationshipManagerDTO> FindRelationshipManagers(ServiceHeader serviceHeader);
        PageCollectionInfo<RelationshipManagerDTO> FindRelationshipManagers(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<RelationshipManagerDTO> FindRelationshipManagers(string text, int type, int filter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Looks a manager up by its own id. The next method looks one up by an employee id
        /// instead.
        /// </summary>
        RelationshipManagerDTO FindRelationshipManager(Guid relationshipManagerId, ServiceHeader serviceHeader);
        RelationshipManagerDTO FindRelationshipManagerByEmployeeId(Guid employeeId, ServiceHeader serviceHeader);
    }
}
