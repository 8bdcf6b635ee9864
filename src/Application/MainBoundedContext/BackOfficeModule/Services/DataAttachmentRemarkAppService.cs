/*
 * Converts DataAttachmentRemark DTOs into domain entities and back, and wraps every repository
 * call in a database context scope. Writes open a writable scope, build an entity through
 * DataAttachmentRemarkFactory, apply the lock flag and then save. Reads open a read-only scope and
 * project the results to DTOs. Each method passes the ServiceHeader on to the repository or the
 * scope. A null DTO or an empty id gets null or false back rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.DataAttachmentRemarkAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public class DataAttachmentRemarkAppService : IDataAttachmentRemarkAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<DataAttachmentRemark> _dataAttachmentRemarkRepository;

        public DataAttachmentRemarkAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<DataAttachmentRemark> dataAttachmentRemarkRepository)
        {
            // The constructor rejects null dependencies, so the methods below never need to check
            // the factory or the repository.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (dataAttachmentRemarkRepository == null)
                throw new ArgumentNullException("dataAttachmentRemarkRepository");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._dataAttachmentRemarkRepository = dataAttachmentRemarkRepository;
        }

        public DataAttachmentRemarkDTO AddNewDataAttachmentRemark(DataAttachmentRemarkDTO dataAttachmentRemarkDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null without opening a scope, so callers must check the result.
            if (dataAttachmentRemarkDTO == null)
                return null;

            DataAttachmentRemark dataAttachmentRemark;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // Only Description is passed to the factory and IsLocked is applied afterwards, so
                // no other DTO value is copied onto the new entity.
                dataAttachmentRemark = DataAttachmentRemarkFactory.CreateDataAttachmentRemark(dataAttachmentRemarkDTO.Description);

                if (dataAttachmentRemarkDTO.IsLocked)
                    dataAttachmentRemark.Lock();
                else
                    dataAttachmentRemark.UnLock();

                _dataAttachmentRemarkRepository.Add(dataAttachmentRemark, serviceHeader);

                // The add is persisted here, inside the scope, before the entity is projected back
                // to a DTO.
                dbContextScope.SaveChanges(serviceHeader);

                return dataAttachmentRemark.ProjectedAs<DataAttachmentRemarkDTO>();
            }
        }

        public bool UpdateDataAttachmentRemark(DataAttachmentRemarkDTO dataAttachmentRemarkDTO, ServiceHeader serviceHeader)
        {
            // Guid.Empty counts as a missing id, and the method returns false without opening a
            // scope.
            if (dataAttachmentRemarkDTO == null || dataAttachmentRemarkDTO.Id == Guid.Empty)
                return false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                DataAttachmentRemark dataAttachmentRemark = _dataAttachmentRemarkRepository.Get(dataAttachmentRemarkDTO.Id, serviceHeader);

                if (dataAttachmentRemark != null)
                {
                    // A fresh entity is built from the DTO and passed to Merge along with the
                    // stored one. The stored entity is not edited directly here, so what is copied
                    // across depends on Merge.
                    DataAttachmentRemark updatedDataAttachmentRemark = DataAttachmentRemarkFactory.CreateDataAttachmentRemark(dataAttachmentRemarkDTO.Description);

                    if (dataAttachmentRemarkDTO.IsLocked)
                        updatedDataAttachmentRemark.Lock();
                    else
                        updatedDataAttachmentRemark.UnLock();

                    _dataAttachmentRemarkRepository.Merge(dataAttachmentRemark, updatedDataAttachmentRemark, serviceHeader);

                    // Any result of zero or more counts as success, so an update that changes no
                    // rows still returns true.
                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
                else
                    return false;
            }
        }

        public List<DataAttachmentRemarkDTO> FindDataAttachmentRemarks(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                List<DataAttachmentRemark> list = _dataAttachmentRemarkRepository.GetAll(serviceHeader);

                // A null or empty result becomes null rather than an empty list, so callers must
                // handle null.
                if (list != null && list.Any())
                    return list.ProjectedAsCollection<DataAttachmentRemarkDTO>();

                return null;
            }
        }

        public PageCollectionInfo<DataAttachmentRemarkDTO> FindDataAttachmentRemarks(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // DefaultSpec chooses which rows are paged, and they are ordered by SequentialId.
                ISpecification<DataAttachmentRemark> spec = DataAttachmentRemarkSpecifications.DefaultSpec();

                var orderByExpression = new List<string>() { "SequentialId" };

                // pageIndex and pageSize go to the repository unchanged. This method does no range
                // check, so their meaning and limits are those of AllMatchingPaged.
                PageCollectionInfo<DataAttachmentRemark> pageCollection =
                    _dataAttachmentRemarkRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderByExpression, true, serviceHeader);

                if (pageCollection != null)
                {
                    List<DataAttachmentRemarkDTO> list = pageCollection.PageCollection.ProjectedAsCollection<DataAttachmentRemarkDTO>();

                    int itemsCount = pageCollection.ItemsCount;

                    // Only the current page is projected, and ItemsCount carries the total so
                    // callers can work out the page count. For example, 45 items with a pageSize
                    // of 10 gives 5 pages.
                    return new PageCollectionInfo<DataAttachmentRemarkDTO>() { PageCollection = list, ItemsCount = itemsCount };
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// This works like the paged overload above, except the specification is built from the
        /// search text. The text is not checked here, so null or empty text is handled by
        /// DataAttachmentRemarkFullText.
        /// </summary>
        public PageCollectionInfo<DataAttachmentRemarkDTO> FindDataAttachmentRemarks(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<DataAttachmentRemark> spec = DataAttachmentRemarkSpecifications.DataAttachmentRemarkFullText(text);

                var orderByExpression = new List<string>() { "SequentialId" };

                PageCollectionInfo<DataAttachmentRemark> pageCollection =
                    _dataAttachmentRemarkRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderByExpression, true, serviceHeader);

                if (pageCollection != null)
                {
                    List<DataAttachmentRemarkDTO> list = pageCollection.PageCollection.ProjectedAsCollection<DataAttachmentRemarkDTO>();

                    int itemsCount = pageCollection.ItemsCount;

                    return new PageCollectionInfo<DataAttachmentRemarkDTO>() { PageCollection = list, ItemsCount = itemsCount };
                }
                else
                    return null;
            }
        }

        public DataAttachmentRemarkDTO FindDataAttachmentRemark(Guid dataAttachmentRemarkId, ServiceHeader serviceHeader)
        {
            // An empty id returns null before any scope is opened.
            if (dataAttachmentRemarkId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var dataAttachmentRemark = _dataAttachmentRemarkRepository.Get(dataAttachmentRemarkId, serviceHeader);
                if (dataAttachmentRemark != null)
                    return dataAttachmentRemark.ProjectedAs<DataAttachmentRemarkDTO>();
                // An id with no matching entity also returns null, so callers cannot tell it apart
                // from an empty id.
                return null;
            }
        }
    }
}
