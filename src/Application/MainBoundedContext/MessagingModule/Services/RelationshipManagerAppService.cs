/*
 * Maps relationship-manager DTOs to and from domain entities and runs each repository call inside
 * a scope from the injected factory. Writes open a writable scope and commit through it. Reads
 * open a read-only scope that is disposed when the using block ends. Adding a manager first
 * rejects a duplicate by reference id and type. Updating rebuilds an entity from the stored one
 * and merges it back. The unpaged finders return null rather than an empty result when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.MessagingModule.Aggregates.RelationshipManagerAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public class RelationshipManagerAppService : IRelationshipManagerAppService
    {
        #region Fields

        /// <summary>
        /// Supplies the unit-of-work scopes; repository calls are made while a scope from this
        /// factory is open, and saving goes through the scope, not the repository.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<RelationshipManager> _relationshipManagerRepository;

        #endregion

        #region Construtor

        public RelationshipManagerAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<RelationshipManager> relationshipManagerRepository)
        {
            // Both dependencies are required, so a misconfigured container fails here rather than
            // on first use.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (relationshipManagerRepository == null)
                throw new ArgumentNullException("relationshipManagerRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _relationshipManagerRepository = relationshipManagerRepository;
        }

        #endregion

        #region IRelationshipManagerAppService Members

        /// <summary>
        /// Returns the saved entity projected back to a DTO, or null when no DTO is given;
        /// validation failures throw instead of returning null.
        /// </summary>
        public RelationshipManagerDTO AddNewRelationshipManager(RelationshipManagerDTO relationshipManagerDTO, ServiceHeader serviceHeader)
        {
            if (relationshipManagerDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    // The reference id, not the employee or supplier id, drives the duplicate
                    // check, so it must be a non-empty Guid.
                    if (!relationshipManagerDTO.ReferenceId.HasValue || relationshipManagerDTO.ReferenceId.Value == Guid.Empty)
                        throw new InvalidOperationException("Sorry, but employee OR customer OR supplier cannot be null!");

                    // The DTO's Type is cast to int, so the duplicate check matches on reference
                    // id and the numeric type value together.
                    ISpecification<RelationshipManager> spec =
                        RelationshipManagerSpecifications.RelationshipManagerWithIdAndType(
                            relationshipManagerDTO.ReferenceId.Value,
                            (int)relationshipManagerDTO.Type);

                    var relationshipManagers = _relationshipManagerRepository.AllMatching(spec, serviceHeader);
                    // Any existing match aborts before anything is added, so nothing is saved on a
                    // duplicate.
                    if (relationshipManagers != null && relationshipManagers.Any())
                        throw new InvalidOperationException("Sorry, but the selected employee already exists as a relationship manager!");

                    // The entity is built from EmployeeId and SupplierId, while the duplicate
                    // check above used ReferenceId.
                    RelationshipManager newRelationshipManager = RelationshipManagerFactory.CreateRelationshipManager(
                        relationshipManagerDTO.EmployeeId, relationshipManagerDTO.SupplierId, relationshipManagerDTO.Type, relationshipManagerDTO.Remarks);

                    // Lock state is set explicitly in both branches, so the entity's state follows
                    // the DTO's IsLocked flag whatever default the factory gives.
                    if (relationshipManagerDTO.IsLocked)
                        newRelationshipManager.Lock();
                    else
                        newRelationshipManager.UnLock();

                    _relationshipManagerRepository.Add(newRelationshipManager, serviceHeader);
                    // The add becomes persistent only here; an exception earlier leaves the scope
                    // unsaved when it is disposed.
                    scope.SaveChanges(serviceHeader);

                    return newRelationshipManager.ProjectedAs<RelationshipManagerDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false for a null DTO, an empty Id, or an Id with no stored record; otherwise the
        /// result comes from the save.
        /// </summary>
        public bool UpdateRelationshipManager(RelationshipManagerDTO relationshipManagerDTO, ServiceHeader serviceHeader)
        {
            if (relationshipManagerDTO == null || relationshipManagerDTO.Id == Guid.Empty) return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var originalRelationshipManager = _relationshipManagerRepository.Get(relationshipManagerDTO.Id, serviceHeader);
                if (originalRelationshipManager != null)
                {
                    // Employee, supplier and type come from the stored record, so only Remarks and
                    // the lock state can change through this method.
                    RelationshipManager modifiedRelationshipManager = RelationshipManagerFactory.CreateRelationshipManager(
                        originalRelationshipManager.EmployeeId, originalRelationshipManager.SupplierId,
                        originalRelationshipManager.Type, relationshipManagerDTO.Remarks);

                    if (relationshipManagerDTO.IsLocked)
                        modifiedRelationshipManager.Lock();
                    else
                        modifiedRelationshipManager.UnLock();

                    // The rebuilt entity carries the new values, and the repository merges it onto
                    // the tracked original.
                    _relationshipManagerRepository.Merge(originalRelationshipManager, modifiedRelationshipManager, serviceHeader);
                    // A count of zero still yields true, so true means the save completed, not
                    // that rows changed.
                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns every record without paging; null, not an empty list, when there are none.
        /// </summary>
        public List<RelationshipManagerDTO> FindRelationshipManagers(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var relationshipManagers = _relationshipManagerRepository.GetAll(serviceHeader);
                if (relationshipManagers != null && relationshipManagers.Any())
                    return relationshipManagers.ProjectedAsCollection<RelationshipManagerDTO>();

                return null;
            }
        }

        /// <summary>
        /// pageIndex and pageSize go straight to the repository without being checked here.
        /// </summary>
        public PageCollectionInfo<RelationshipManagerDTO> FindRelationshipManagers(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<RelationshipManager> spec = RelationshipManagerSpecifications.DefaultSpec();
                // SequentialId is the sort key, so page boundaries stay stable between calls.
                var sortingFields = new List<string> { "SequentialId" };

                var relationshipManagerPageCollection = _relationshipManagerRepository.AllMatchingPaged(spec, pageIndex, pageSize, sortingFields, true, serviceHeader);

                // An empty page still produces a result with an empty collection; null is returned
                // only when the repository returns null. ItemsCount is copied from the repository
                // result.
                if (relationshipManagerPageCollection != null)
                {
                    var relationshipManagerDtos = relationshipManagerPageCollection.PageCollection.ProjectedAsCollection<RelationshipManagerDTO>();
                    var totalRelationshipManagerCount = relationshipManagerPageCollection.ItemsCount;

                    return new PageCollectionInfo<RelationshipManagerDTO>
                    {
                        PageCollection = relationshipManagerDtos,
                        ItemsCount = totalRelationshipManagerCount
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Same paging and sorting as the overload above, but filtered through the full-text
        /// specification.
        /// </summary>
        public PageCollectionInfo<RelationshipManagerDTO> FindRelationshipManagers(string text, int type, int filter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The filter and type arguments are passed to the specification in the order
                // filter, then type, which is the reverse of this method's parameter order.
                ISpecification<RelationshipManager> spec = RelationshipManagerSpecifications.RelationshipManagerFullText(text, filter, type);
                var sortingFields = new List<string> { "SequentialId" };
                var relationshipManagerPageCollection = _relationshipManagerRepository.AllMatchingPaged(spec, pageIndex, pageSize, sortingFields, true, serviceHeader);

                if (relationshipManagerPageCollection != null)
                {
                    var relationshipManagerDtos = relationshipManagerPageCollection.PageCollection.ProjectedAsCollection<RelationshipManagerDTO>();
                    var totalRelationshipManagerCount = relationshipManagerPageCollection.ItemsCount;

                    return new PageCollectionInfo<RelationshipManagerDTO>
                    {
                        PageCollection = relationshipManagerDtos,
                        ItemsCount = totalRelationshipManagerCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// An empty Guid returns null at once, without opening a scope or querying.
        /// </summary>
        public RelationshipManagerDTO FindRelationshipManager(Guid relationshipManagerId, ServiceHeader serviceHeader)
        {
            if (relationshipManagerId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var relationshipManager = _relationshipManagerRepository.Get(relationshipManagerId, serviceHeader);
                    if (relationshipManager != null)
                        return relationshipManager.ProjectedAs<RelationshipManagerDTO>();

                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the manager linked to an employee id; no empty-Guid check is made before
        /// querying.
        /// </summary>
        public RelationshipManagerDTO FindRelationshipManagerByEmployeeId(Guid employeeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<RelationshipManager> spec = RelationshipManagerSpecifications.EmployeeRelationshipManager(employeeId);
                var relationshipManagers = _relationshipManagerRepository.AllMatching(spec, serviceHeader);
                // When several records match, only the first in the order the repository returns
                // is projected.
                if (relationshipManagers != null && relationshipManagers.Any())
                    return relationshipManagers.FirstOrDefault().ProjectedAs<RelationshipManagerDTO>();

                return null;
            }
        }

        #endregion
    }
}
