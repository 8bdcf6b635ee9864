/*
 * Creates, looks up, searches and updates insurance policies at the application layer, rebuilding
 * InsurancePolicy entities from InsurancePolicyDTO values through InsurancePolicyFactory and
 * projecting them back with ProjectedAs. Writes run inside a scope from
 * IDbContextScopeFactory.Create and are committed by SaveChangesAsync, reads run inside
 * CreateReadOnly scopes, and the repository itself is never handed a scope. Adding a policy then
 * tells the broker service about the new policy's Id, but only if the save did not report a
 * negative count. Absent input or data yields null from lookups and adds, and false from updates.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BancassuranceModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePolicyAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    /// <summary>
    /// All three collaborators are injected and held read-only; every call opens its own scope, so
    /// nothing carries over between calls.
    /// </summary>
    public class InsurancePolicyAppService : IInsurancePolicyAppService
    {
        #region Private Fields

        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Add and Merge on this repository take no scope, but their changes are committed by the
        /// calling method's scope.SaveChangesAsync, so they must be called inside that scope.
        /// </summary>
        private readonly IRepository<InsurancePolicy> _insurancePolicyRepository; 
        /// <summary>
        /// Receives a CreateInsurancePolicy message after each successful add and is not used by
        /// the other methods.
        /// </summary>
        private readonly IBrokerService _brokerService;

        #endregion

        #region Constructors

        /// <summary>
        /// A null for any of the three dependencies throws ArgumentNullException at construction,
        /// so the fields are non-null for the life of the service.
        /// </summary>
        public InsurancePolicyAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<InsurancePolicy> insurancePolicyRepository, IBrokerService brokerService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException(nameof(dbContextScopeFactory));
            if (insurancePolicyRepository == null)
                throw new ArgumentNullException(nameof(insurancePolicyRepository));
            if (brokerService == null)
                throw new ArgumentNullException(nameof(brokerService)); 

            _dbContextScopeFactory = dbContextScopeFactory;
            _insurancePolicyRepository = insurancePolicyRepository;
            _brokerService = brokerService;
        }

        #endregion

        #region IInsurancePolicyAppService Methods

        /// <summary>
        /// Returns null for null input or a negative save count; otherwise returns the stored
        /// policy re-projected to a DTO.
        /// </summary>
        public async System.Threading.Tasks.Task<InsurancePolicyDTO> AddInsurancePolicyAsync(InsurancePolicyDTO insurancePolicyDTO, ServiceHeader serviceHeader)
        {
            if (insurancePolicyDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // All policy values, including the Active, Cancelled and IsThirdPartyNotified
                // flags, come straight from the DTO; its Id is left out, so the identity belongs
                // to the entity the factory builds.
                InsurancePolicy insurancePolicy =
                    Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePolicyAgg
                        .InsurancePolicyFactory
                        .CreateInsurancePolicy(insurancePolicyDTO.InsuranceClientId,
                            insurancePolicyDTO.ThirdPartyReference, insurancePolicyDTO.Channel,
                            insurancePolicyDTO.Status, insurancePolicyDTO.Active, insurancePolicyDTO.Debit,
                            insurancePolicyDTO.PolicyNumber, insurancePolicyDTO.ProductGuid,
                            insurancePolicyDTO.ProductName, insurancePolicyDTO.ProductType,
                            insurancePolicyDTO.ProductCoverType, insurancePolicyDTO.ProductVariableBenefit,
                            insurancePolicyDTO.ProductFixedBenefit, insurancePolicyDTO.ProductCashbackEnabled,
                            insurancePolicyDTO.HasCoolOff, insurancePolicyDTO.PaymentMethod,
                            insurancePolicyDTO.BalanceInCents, insurancePolicyDTO.Amount,
                            insurancePolicyDTO.ProductCode, insurancePolicyDTO.ExceptionMessage,
                            insurancePolicyDTO.Cancelled,
                            insurancePolicyDTO.IsThirdPartyNotified, insurancePolicyDTO.ThirdPartyResponse); 


                _insurancePolicyRepository.Add(insurancePolicy, serviceHeader);
                var result = await scope.SaveChangesAsync(serviceHeader);
                // The returned DTO is projected from the saved entity, so its Id is the entity's
                // and not whatever the caller sent. Example: a save count of 1 gives a DTO; a
                // count of -1 gives null and skips the broker call.
                insurancePolicyDTO = result >= 0 ? insurancePolicy.ProjectedAs<InsurancePolicyDTO>() : null;
            }

            // Placed after the using block, so the broker is told only once the scope has been
            // disposed and the save has finished.
            if (insurancePolicyDTO != null)
            {
                _brokerService.ProcessInsurance(DMLCommand.Create, MessageCategory.CreateInsurancePolicy, serviceHeader,
                    insurancePolicyDTO.Id);
            }

            return insurancePolicyDTO;

        }

        /// <summary>
        /// An empty Guid returns null before any scope opens, and an id with no stored policy
        /// returns null through the null-conditional projection.
        /// </summary>
        public async System.Threading.Tasks.Task<InsurancePolicyDTO> FindInsurancePolicyAsync(Guid insurancePolicyId, ServiceHeader serviceHeader)
        {
            if (insurancePolicyId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                InsurancePolicy insurancePolicy = await _insurancePolicyRepository.GetAsync(insurancePolicyId, serviceHeader);

                return insurancePolicy?.ProjectedAs<InsurancePolicyDTO>();
            }
        }

        public async System.Threading.Tasks.Task<List<InsurancePolicyDTO>> FindInsurancePoliciesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                List<InsurancePolicy> insurancePolicies = await _insurancePolicyRepository.GetAllAsync(serviceHeader);

                // Both a null and an empty repository result give null, never an empty list, so
                // callers must check for null.
                return insurancePolicies?.Any() == true ? insurancePolicies.ProjectedAsCollection<InsurancePolicyDTO>() : null;
            }
        }

        public async System.Threading.Tasks.Task<PageCollectionInfo<InsurancePolicyDTO>> FindInsurancePoliciesAsync(string text, int insurancePolicyFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The search text and the numeric filter are both interpreted by
                // InsurancePolicySpecifications.FullText, not here.
                var specification = Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePolicyAgg.InsurancePolicySpecifications.FullText(text,
                    insurancePolicyFilter);

                // Ordering by SequentialId gives the repository a fixed order, so the same
                // pageIndex returns the same slice between calls.
                var orderBy = new List<string> { "SequentialId" };

                var results = await _insurancePolicyRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize,
                    orderBy, true, serviceHeader);

                // Only the page's items are projected; ItemsCount is copied unchanged, and a null
                // result from the repository gives a null page.
                if (results != null)
                {
                    var projectedResults = results.PageCollection.ProjectedAsCollection<InsurancePolicyDTO>();
                    var totalItemsCount = results.ItemsCount;

                    var pageResult = new PageCollectionInfo<InsurancePolicyDTO>
                    {
                        PageCollection = projectedResults,
                        ItemsCount = totalItemsCount
                    };

                    return pageResult;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns false when the DTO is null or no policy has its Id; true when the save count is
        /// zero or more.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> UpdateInsurancePolicyAsync(InsurancePolicyDTO insurancePolicyDTO, ServiceHeader serviceHeader)
        {
            if (insurancePolicyDTO == null)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The Id is the only DTO value used to find the record; all the others feed the
                // factory call below.
                InsurancePolicy insurancePolicy =
                    await _insurancePolicyRepository.GetAsync(insurancePolicyDTO.Id, serviceHeader);

                if (insurancePolicy != null)
                {
                    // A detached policy built from the DTO only carries the new values for Merge;
                    // it is never added to the repository, so no second policy is created.
                    InsurancePolicy changedInsurancePolicy =
                        Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePolicyAgg
                            .InsurancePolicyFactory
                            .CreateInsurancePolicy(insurancePolicyDTO.InsuranceClientId,
                                insurancePolicyDTO.ThirdPartyReference, insurancePolicyDTO.Channel,
                                insurancePolicyDTO.Status, insurancePolicyDTO.Active, insurancePolicyDTO.Debit,
                                insurancePolicyDTO.PolicyNumber, insurancePolicyDTO.ProductGuid,
                                insurancePolicyDTO.ProductName, insurancePolicyDTO.ProductType,
                                insurancePolicyDTO.ProductCoverType, insurancePolicyDTO.ProductVariableBenefit,
                                insurancePolicyDTO.ProductFixedBenefit, insurancePolicyDTO.ProductCashbackEnabled,
                                insurancePolicyDTO.HasCoolOff, insurancePolicyDTO.PaymentMethod,
                                insurancePolicyDTO.BalanceInCents, insurancePolicyDTO.Amount,
                                insurancePolicyDTO.ProductCode, insurancePolicyDTO.ExceptionMessage,
                                insurancePolicyDTO.Cancelled,
                                insurancePolicyDTO.IsThirdPartyNotified, insurancePolicyDTO.ThirdPartyResponse);

                    // Merge copies the detached policy's values onto the tracked one, and the save
                    // that follows in the same scope commits them.
                    _insurancePolicyRepository.Merge(insurancePolicy, changedInsurancePolicy, serviceHeader);
                    var result = await scope.SaveChangesAsync(serviceHeader);
                    return result >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// daysCap picks the notifiable policies in ThirdPartyNotifiableQueries, and pageSize goes
        /// to AllMatchingRandomAsync with no page index, so there is no way to request a later
        /// page.
        /// </summary>
        public async System.Threading.Tasks.Task<PageCollectionInfo<InsurancePolicyDTO>> FindThirdPartyNotifiableInsurancePoliciesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification =
                    Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePolicyAgg
                        .InsurancePolicySpecifications.ThirdPartyNotifiableQueries(daysCap);

                var orderBy = new List<string> { "SequentialId" };

                var results = await _insurancePolicyRepository.AllMatchingRandomAsync(specification, pageSize,
                    orderBy, true, serviceHeader);

                // Reshaped exactly like the paged search above: projected items plus the unchanged
                // ItemsCount, or null when the repository returns null.
                if (results != null)
                {
                    var projectedResults = results.PageCollection.ProjectedAsCollection<InsurancePolicyDTO>();
                    var totalItemsCount = results.ItemsCount;

                    var pageResult = new PageCollectionInfo<InsurancePolicyDTO>
                    {
                        PageCollection = projectedResults,
                        ItemsCount = totalItemsCount
                    };

                    return pageResult;
                }

                return null;
            }
        }

        #endregion
    }
}
