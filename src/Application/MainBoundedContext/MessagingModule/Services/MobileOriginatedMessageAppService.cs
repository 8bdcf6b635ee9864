/*
 * Stores, looks up, pages and updates mobile-originated messages through a repository, and wraps
 * each operation in a database context scope from the injected factory. Writes open a read-write
 * scope and call SaveChangesAsync before returning, while reads open a read-only scope.
 * MobileOriginatedMessageFactory builds entities from DTO fields, and ProjectedAs turns entities
 * back into DTOs. After a new message is saved, it is also handed to the broker service as a
 * Create command.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.DTO;
using Domain.MainBoundedContext.MessagingModule.Aggregates.MobileOriginatedMessageAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Models;
using Application.MainBoundedContext.DTO.Extensions;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public class MobileOriginatedMessageAppService : IMobileOriginatedMessageAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<MobileOriginatedMessage> _mobileOriginatedMessageRepository;
        private readonly IBrokerService _brokerService;

        /// <summary>
        /// All three dependencies are required, so a null one fails construction at once rather
        /// than surfacing later inside an operation.
        /// </summary>
        public MobileOriginatedMessageAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<MobileOriginatedMessage> mobileOriginatedMessageRepository, IBrokerService brokerService)
        {
            #region Preconditions

            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (mobileOriginatedMessageRepository == null)
                throw new ArgumentNullException("mobileOriginatedMessageRepository");

            if (brokerService == null)
                throw new ArgumentNullException("brokerService");

            #endregion

            _dbContextScopeFactory = dbContextScopeFactory;
            _mobileOriginatedMessageRepository = mobileOriginatedMessageRepository;
            _brokerService = brokerService;
        }

        /// <summary>
        /// A null DTO returns null instead of throwing. Only MSISDN, Body, SystemTraceAuditNumber
        /// and ShortCode are read from the input, and any Id it carries is ignored. The returned
        /// DTO is a fresh projection of the saved entity.
        /// </summary>
        public async Task<MobileOriginatedMessageDTO> AddNewMobileOriginatedMessageAsync(MobileOriginatedMessageDTO mobileOriginatedMessageDTO, ServiceHeader serviceHeader)
        {
            if (mobileOriginatedMessageDTO == null)
                return null;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var mobileOriginatedMessage = MobileOriginatedMessageFactory.CreateMobileOriginatedMessage(mobileOriginatedMessageDTO.MSISDN, mobileOriginatedMessageDTO.Body, mobileOriginatedMessageDTO.SystemTraceAuditNumber, mobileOriginatedMessageDTO.ShortCode);

                _mobileOriginatedMessageRepository.Add(mobileOriginatedMessage, serviceHeader);

                // Saving comes before the projection and the broker call, so the broker only hears
                // about a record that has been saved. If the save throws, no broker call is made.
                await dbContextScope.SaveChangesAsync(serviceHeader);

                mobileOriginatedMessageDTO = mobileOriginatedMessage.ProjectedAs<MobileOriginatedMessageDTO>();

                // Enviar el mensaje al Broker
                _brokerService.ProcessMobileOriginatedMessage(DMLCommand.Create, serviceHeader,
                    new QueueDTO
                    {
                        RecordId = mobileOriginatedMessageDTO.Id,
                        MSISDN = mobileOriginatedMessageDTO.MSISDN,
                        Payload = mobileOriginatedMessageDTO.Body,
                        AppDomainName = serviceHeader.ApplicationDomainName
                    });

                return mobileOriginatedMessageDTO;
            }
        }

        /// <summary>
        /// Guid.Empty counts as no id and returns null without querying. A record that is not found
        /// also yields null, so callers cannot tell these two cases apart.
        /// </summary>
        public async Task<MobileOriginatedMessageDTO> FindMobileOriginatedMessageAsync(Guid mobileOriginatedMessageId, ServiceHeader serviceHeader)
        {
            if (mobileOriginatedMessageId == Guid.Empty)
                return null;

            // The read-only scope exists only while the lookup and projection run, and it is
            // disposed when the method returns.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var mobileOriginatedMessage = await _mobileOriginatedMessageRepository.GetAsync(mobileOriginatedMessageId, serviceHeader);

                if (mobileOriginatedMessage != null)
                    return mobileOriginatedMessage.ProjectedAs<MobileOriginatedMessageDTO>();

                return null;
            }
        }

        /// <summary>
        /// Filters by the date range and text through the FullText specification. It returns one
        /// page of DTOs together with the ItemsCount copied from the repository's paged result.
        /// </summary>
        public async Task<PageCollectionInfo<MobileOriginatedMessageDTO>> FindMobileOriginatedMessagesAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<MobileOriginatedMessage> spec = MobileOriginatedMessageSpecifications.FullText(startDate, endDate, text);

                var includeProperties = new List<string>
                {
                    "SequentialId"
                };

                var pagedMobileOriginatedMessages = await _mobileOriginatedMessageRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, includeProperties, false, serviceHeader);

                if (pagedMobileOriginatedMessages != null)
                {
                    var mobileOriginatedMessageDTOs = pagedMobileOriginatedMessages.PageCollection.ProjectedAsCollection<MobileOriginatedMessageDTO>();

                    var totalCount = pagedMobileOriginatedMessages.ItemsCount;

                    return new PageCollectionInfo<MobileOriginatedMessageDTO>
                    {
                        PageCollection = mobileOriginatedMessageDTOs,
                        ItemsCount = totalCount
                    };
                }

                // A null paged result from the repository is passed on as null rather than as an
                // empty page, so callers must check for it.
                return null;
            }
        }

        /// <summary>
        /// Returns false for a null DTO, an empty Id, or an Id with no stored record. Otherwise the
        /// DTO's four message fields are rebuilt into a new entity and merged onto the loaded one.
        /// </summary>
        public async Task<bool> UpdateMobileOriginatedMessageAsync(MobileOriginatedMessageDTO mobileOriginatedMessageDTO, ServiceHeader serviceHeader)
        {
            if (mobileOriginatedMessageDTO == null || mobileOriginatedMessageDTO.Id == Guid.Empty)
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var currentMobileOriginatedMessage = await _mobileOriginatedMessageRepository.GetAsync(mobileOriginatedMessageDTO.Id, serviceHeader);

                if (currentMobileOriginatedMessage != null)
                {
                    var mobileOriginatedMessage = MobileOriginatedMessageFactory.CreateMobileOriginatedMessage(mobileOriginatedMessageDTO.MSISDN, mobileOriginatedMessageDTO.Body, mobileOriginatedMessageDTO.SystemTraceAuditNumber, mobileOriginatedMessageDTO.ShortCode);

                    _mobileOriginatedMessageRepository.Merge(currentMobileOriginatedMessage, mobileOriginatedMessage, serviceHeader);

                    // Any non-negative change count counts as success, so an update that changes
                    // no rows (count 0) still returns true.
                    return (await dbContextScope.SaveChangesAsync(serviceHeader)) >= 0;
                }

                return false;
            }
        }
    }
}
