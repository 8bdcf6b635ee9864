/*
 * Stores, updates and looks up insurance claim callbacks, building domain entities from DTOs with
 * InsuranceClaimCallbackFactory and projecting saved or loaded entities back to DTOs. Adds and
 * updates commit through a read-write database context scope, while lookups use read-only scopes.
 * Only a successful add sends a broker message, carrying the callback's Id, and it does so after
 * the scope block has ended. Searches sort by SequentialId and return the page with its total
 * count, and null stands for missing input, no match or an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BancassuranceModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClaimCallbackAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Application.MainBoundedContext.Services;

namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    public class InsuranceClaimCallbackAppService : IInsuranceClaimCallbackAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<InsuranceClaimCallback> _insuranceClaimCallbackRepository;
        /// <summary>
        /// Used only by AddInsuranceClaimCallbackAsync to announce a newly stored callback.
        /// </summary>
        private readonly IBrokerService _brokerService;

        public InsuranceClaimCallbackAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<InsuranceClaimCallback> insuranceClaimCallbackRepository,
            IBrokerService brokerService)
        {
            // Construction fails with ArgumentNullException if any dependency is missing, so the
            // methods never check these fields for null.
            if (dbContextScopeFactory == null) throw new ArgumentNullException(nameof(dbContextScopeFactory));
            if (insuranceClaimCallbackRepository == null) throw new ArgumentNullException(nameof(insuranceClaimCallbackRepository));
            if (brokerService == null) throw new ArgumentNullException(nameof(brokerService));

            _dbContextScopeFactory = dbContextScopeFactory;
            _insuranceClaimCallbackRepository = insuranceClaimCallbackRepository; _brokerService = brokerService;
        }

        public async Task<InsuranceClaimCallbackDTO> AddInsuranceClaimCallbackAsync(InsuranceClaimCallbackDTO insuranceClaimCallbackDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null at once: no scope, no save, no broker message.
            if (insuranceClaimCallbackDTO == null) return null;
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Six DTO values go to the factory by position: client id, third-party reference,
                // Count, Open, notification flag and response. The update method repeats this
                // order, so both calls must change together; the DTO's Id is not passed, so the
                // returned Id is the new entity's.
                var insuranceClaimCallback = InsuranceClaimCallbackFactory.CreateInsuranceClaimCallback(insuranceClaimCallbackDTO.InsuranceClientId,
                    insuranceClaimCallbackDTO.ThirdPartyReference,
                    insuranceClaimCallbackDTO.Count, insuranceClaimCallbackDTO.Open,
                    insuranceClaimCallbackDTO.IsThirdPartyNotified,
                    insuranceClaimCallbackDTO.ThirdPartyResponse);

                _insuranceClaimCallbackRepository.Add(insuranceClaimCallback, serviceHeader);
                var count = await dbContextScope.SaveChangesAsync(serviceHeader);
                // A saved count of zero or more gives a DTO projected from the stored entity; a
                // negative count gives null and so no broker message.
                insuranceClaimCallbackDTO = count >= 0 ? insuranceClaimCallback.ProjectedAs<InsuranceClaimCallbackDTO>() : null;
            }

            if (insuranceClaimCallbackDTO != null)
            {
                // Sent only when a DTO came back from the save, using the callback category and
                // the new Id.
                _brokerService.ProcessInsurance(DMLCommand.Add, MessageCategory.InsuranceClaimCallback, serviceHeader,
                    insuranceClaimCallbackDTO.Id);
            }

            return insuranceClaimCallbackDTO;
        }

        public async Task<InsuranceClaimCallbackDTO> FindInsuranceClaimCallbackAsync(Guid insuranceClaimCallbackId, ServiceHeader serviceHeader)
        {
            // An empty Guid returns null without a repository lookup.
            if (insuranceClaimCallbackId == Guid.Empty) return null;
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var insuranceClaimCallback = await _insuranceClaimCallbackRepository.GetAsync(insuranceClaimCallbackId, serviceHeader);
                if (insuranceClaimCallback != null)
                {
                    return insuranceClaimCallback.ProjectedAs<InsuranceClaimCallbackDTO>();
                }
            }
            return null;
        }

        public async Task<List<InsuranceClaimCallbackDTO>> FindInsuranceClaimCallbacksAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var insuranceClaimCallbacks = await _insuranceClaimCallbackRepository.GetAllAsync(serviceHeader);
                // No callbacks means null, not an empty list.
                if (insuranceClaimCallbacks != null && insuranceClaimCallbacks.Any())
                {
                    return insuranceClaimCallbacks.ProjectedAsCollection<InsuranceClaimCallbackDTO>();
                }
            }
            return null;
        }

        public async Task<PageCollectionInfo<InsuranceClaimCallbackDTO>> FindInsuranceClaimCallbacksAsync(string text,
            int insuranceClaimCallbackFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Text and filter are passed through unchecked; their meaning is decided by
                // InsuranceClaimCallbackSpecifications.
                var fullTextSpecification = InsuranceClaimCallbackSpecifications.FullText(text, insuranceClaimCallbackFilter);
                var sortExpression = new List<string>() { "SequentialId" };
                // The page is ordered by SequentialId, and pageIndex and pageSize go to the
                // repository as given.
                var pageCollection = await _insuranceClaimCallbackRepository.AllMatchingPagedAsync(fullTextSpecification, pageIndex, pageSize, sortExpression, true, serviceHeader);
                if (pageCollection != null)
                {
                    var insuranceClaimCallbacks = pageCollection.PageCollection.ProjectedAsCollection<InsuranceClaimCallbackDTO>();
                    var itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<InsuranceClaimCallbackDTO>() { PageCollection = insuranceClaimCallbacks, ItemsCount = itemsCount };
                }
            }
            return null;
        }

        public async Task<bool> UpdateInsuranceClaimCallbackAsync(InsuranceClaimCallbackDTO insuranceClaimCallbackDTO, ServiceHeader serviceHeader)
        {
            // False comes back for a null DTO or an Id with no stored callback.
            if (insuranceClaimCallbackDTO == null) return false;
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var insuranceClaimCallback = await _insuranceClaimCallbackRepository.GetAsync(insuranceClaimCallbackDTO.Id, serviceHeader);
                if (insuranceClaimCallback != null)
                {
                    // This entity only supplies new values for the merge below and is built with
                    // the same argument order as on add.
                    var updatedInsuranceClaimCallback = InsuranceClaimCallbackFactory.CreateInsuranceClaimCallback(insuranceClaimCallbackDTO.InsuranceClientId,
                        insuranceClaimCallbackDTO.ThirdPartyReference,
                        insuranceClaimCallbackDTO.Count, insuranceClaimCallbackDTO.Open,
                        insuranceClaimCallbackDTO.IsThirdPartyNotified,
                        insuranceClaimCallbackDTO.ThirdPartyResponse);
                    // Merge and save share one scope; success means the save returned zero or
                    // more, and no broker message is sent on update.
                    _insuranceClaimCallbackRepository.Merge(insuranceClaimCallback, updatedInsuranceClaimCallback, serviceHeader);
                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }
            }
            return false;
        }

        public async Task<PageCollectionInfo<InsuranceClaimCallbackDTO>> FindThirdPartyNotifiableInsuranceClaimCallbacksAsync(
            int pageSize,
            int daysCap,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Only daysCap shapes this specification.
                var fullTextSpecification =
                    InsuranceClaimCallbackSpecifications.ThirdPartyNotifiableQueries(daysCap);

                var sortExpression = new List<string>() { "SequentialId" };
                // The random-matching query takes pageSize but no page index, unlike the search
                // overload.
                var pageCollection = await _insuranceClaimCallbackRepository.AllMatchingRandomAsync(fullTextSpecification,
                    pageSize,
                    sortExpression, true, serviceHeader);

                if (pageCollection != null)
                {
                    // Projected and paired with the item count in the same shape as the paged
                    // search result.
                    var memberPolicies = pageCollection.PageCollection.ProjectedAsCollection<InsuranceClaimCallbackDTO>();
                    var itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<InsuranceClaimCallbackDTO>()
                    { PageCollection = memberPolicies, ItemsCount = itemsCount };
                }
            }
            return null;
        }
    }
}
