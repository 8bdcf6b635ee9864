/*
 * Stores, updates and looks up insurance claims by turning DTOs into domain entities through
 * InsuranceClaimFactory, working inside database context scopes, and projecting the entities back
 * to DTOs. Writes open a read-write scope and commit with SaveChangesAsync, while lookups open
 * read-only scopes. After a claim is added and saved, a broker message carrying its Id is sent
 * once the scope block has ended; updates send none. Searches build specifications, sort by
 * SequentialId and return the page together with the total item count. Callers must expect null
 * for missing input, no match or an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BancassuranceModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClaimAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Application.MainBoundedContext.Services;

namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    public class InsuranceClaimAppService : IInsuranceClaimAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<InsuranceClaim> _insuranceClaimRepository;
        /// <summary>
        /// Used only by AddInsuranceClaimAsync to announce a newly stored claim; updates and
        /// lookups never touch it.
        /// </summary>
        private readonly IBrokerService _brokerService;

        public InsuranceClaimAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<InsuranceClaim> insuranceClaimRepository,
            IBrokerService brokerService)
        {
            // Each dependency is checked here so the methods can use the fields without null
            // checks; a missing one fails construction with ArgumentNullException.
            if (dbContextScopeFactory == null) throw new ArgumentNullException(nameof(dbContextScopeFactory));
            if (insuranceClaimRepository == null) throw new ArgumentNullException(nameof(insuranceClaimRepository));
            if (brokerService == null) throw new ArgumentNullException(nameof(brokerService));

            _dbContextScopeFactory = dbContextScopeFactory;
            _insuranceClaimRepository = insuranceClaimRepository;
            _brokerService = brokerService;
        }

        public async Task<InsuranceClaimDTO> AddInsuranceClaimAsync(InsuranceClaimDTO insuranceClaimDTO,
            ServiceHeader serviceHeader)
        {
            // A null DTO returns null before any scope is opened, so nothing is stored and no
            // broker message is sent.
            if (insuranceClaimDTO == null) return null;
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The factory takes the DTO's fields by position, so adding or reordering a claim
                // field means changing this call and the one in UpdateInsuranceClaimAsync
                // together. The DTO's Id is not passed, so the returned DTO carries the new
                // entity's Id.
                var insuranceClaim = InsuranceClaimFactory.CreateInsuranceClaim(insuranceClaimDTO.InsuranceClientId,
                    insuranceClaimDTO.ThirdPartyReference,
                    insuranceClaimDTO.ClaimBenefitType,
                    insuranceClaimDTO.RelationToMainMember,
                    insuranceClaimDTO.DeathDate,
                    insuranceClaimDTO.EventDate,
                    insuranceClaimDTO.StartDate,
                    insuranceClaimDTO.EndDate,
                    insuranceClaimDTO.HospitalAdmissionDate,
                    insuranceClaimDTO.HospitalDischargeDate,
                    insuranceClaimDTO.Status,
                    insuranceClaimDTO.Feedback,
                    insuranceClaimDTO.Open,
                    insuranceClaimDTO.EditorGuid,
                    insuranceClaimDTO.EditorFullName,
                    insuranceClaimDTO.CustomerIsHighRisk,
                    insuranceClaimDTO.ReceivedTime,
                    insuranceClaimDTO.UssdInitiated,
                    insuranceClaimDTO.HighRisk,
                    insuranceClaimDTO.BirthCertificateValid,
                    insuranceClaimDTO.UpsellPayOutInCents,
                    insuranceClaimDTO.LoyaltyPayOutInCents,
                    insuranceClaimDTO.PayOutInCents,
                    insuranceClaimDTO.IsThirdPartyNotified,
                    insuranceClaimDTO.ThirdPartyResponse);

                _insuranceClaimRepository.Add(insuranceClaim, serviceHeader);
                var count = await dbContextScope.SaveChangesAsync(serviceHeader);
                // A saved count of zero or more replaces the input with a fresh DTO projected from
                // the saved entity; a negative count yields null, which also skips the broker
                // message below.
                insuranceClaimDTO = count >= 0 ? insuranceClaim.ProjectedAs<InsuranceClaimDTO>() : null;
            }
            if (insuranceClaimDTO != null)
            {
                // The message is sent only after the scope block has ended and only for a non-null
                // projected DTO, and it carries the new claim's Id rather than the DTO itself.
                _brokerService.ProcessInsurance(DMLCommand.Add, MessageCategory.InsuranceClaim,
                    serviceHeader, insuranceClaimDTO.Id);
            }
            return insuranceClaimDTO;
        }

        public async Task<InsuranceClaimDTO> FindInsuranceClaimAsync(Guid insuranceClaimId, ServiceHeader serviceHeader)
        {
            // Guid.Empty is treated as no id and returns null without touching the repository.
            if (insuranceClaimId == Guid.Empty) return null;
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var insuranceClaim = await _insuranceClaimRepository.GetAsync(insuranceClaimId, serviceHeader);
                if (insuranceClaim != null)
                {
                    return insuranceClaim.ProjectedAs<InsuranceClaimDTO>();
                }
            }
            return null;
        }

        public async Task<List<InsuranceClaimDTO>> FindInsuranceClaimsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var insuranceClaims = await _insuranceClaimRepository.GetAllAsync(serviceHeader);
                // An empty result returns null rather than an empty list, so callers must check
                // for null before iterating.
                if (insuranceClaims != null && insuranceClaims.Any())
                {
                    return insuranceClaims.ProjectedAsCollection<InsuranceClaimDTO>();
                }
            }
            return null;
        }

        public async Task<PageCollectionInfo<InsuranceClaimDTO>> FindInsuranceClaimsAsync(string text,
            int insuranceClaimFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The text and filter go to the specification unchecked, so empty text or an
                // unknown filter value is handled, if at all, by InsuranceClaimSpecifications.
                var fullTextSpecification = InsuranceClaimSpecifications.FullText(text, insuranceClaimFilter);
                var sortExpression = new List<string>() { "SequentialId" };
                // pageIndex and pageSize are forwarded unchecked, and the total count is kept
                // beside the page so callers can work out page counts, e.g. 45 items with pageSize
                // 10 gives five pages.
                var pageCollection = await _insuranceClaimRepository.AllMatchingPagedAsync(fullTextSpecification,
                    pageIndex, pageSize, sortExpression, true, serviceHeader);
                if (pageCollection != null)
                {
                    var insuranceClaims = pageCollection.PageCollection.ProjectedAsCollection<InsuranceClaimDTO>();
                    var itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<InsuranceClaimDTO>() { PageCollection = insuranceClaims, ItemsCount = itemsCount };
                }
            }
            return null;
        }

        public async Task<bool> UpdateInsuranceClaimAsync(InsuranceClaimDTO insuranceClaimDTO, ServiceHeader serviceHeader)
        {
            // Returns false for a null DTO or when no stored claim has the DTO's Id, and otherwise
            // reports whether the save returned zero or more.
            if (insuranceClaimDTO == null) return false;
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var insuranceClaim = await _insuranceClaimRepository.GetAsync(insuranceClaimDTO.Id, serviceHeader);
                if (insuranceClaim != null)
                {
                    // This entity is built with the same argument order as in
                    // AddInsuranceClaimAsync and serves only as the source of new values for the
                    // merge.
                    var updatedInsuranceClaim = InsuranceClaimFactory.CreateInsuranceClaim(insuranceClaimDTO.InsuranceClientId,
                        insuranceClaimDTO.ThirdPartyReference,
                        insuranceClaimDTO.ClaimBenefitType,
                        insuranceClaimDTO.RelationToMainMember,
                        insuranceClaimDTO.DeathDate,
                        insuranceClaimDTO.EventDate,
                        insuranceClaimDTO.StartDate,
                        insuranceClaimDTO.EndDate,
                        insuranceClaimDTO.HospitalAdmissionDate,
                        insuranceClaimDTO.HospitalDischargeDate,
                        insuranceClaimDTO.Status,
                        insuranceClaimDTO.Feedback,
                        insuranceClaimDTO.Open,
                        insuranceClaimDTO.EditorGuid,
                        insuranceClaimDTO.EditorFullName,
                        insuranceClaimDTO.CustomerIsHighRisk,
                        insuranceClaimDTO.ReceivedTime,
                        insuranceClaimDTO.UssdInitiated,
                        insuranceClaimDTO.HighRisk,
                        insuranceClaimDTO.BirthCertificateValid,
                        insuranceClaimDTO.UpsellPayOutInCents,
                        insuranceClaimDTO.LoyaltyPayOutInCents,
                        insuranceClaimDTO.PayOutInCents,
                        insuranceClaimDTO.IsThirdPartyNotified,
                        insuranceClaimDTO.ThirdPartyResponse);

                    // The loaded entity and the new values are merged and saved in one scope;
                    // unlike adding, no broker message follows an update.
                    _insuranceClaimRepository.Merge(insuranceClaim, updatedInsuranceClaim, serviceHeader);
                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }
            }
            return false;
        }

        public async Task<PageCollectionInfo<InsuranceClaimDTO>> FindThirdPartyNotifiableInsuranceClaimsAsync(
            int pageSize,
            int daysCap,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Only daysCap shapes this specification; no search text or filter is involved.
                var fullTextSpecification =
                    InsuranceClaimSpecifications.ThirdPartyNotifiableQueries(daysCap);

                var sortExpression = new List<string>() { "SequentialId" };
                // Unlike the search overload, the random-matching query takes just pageSize, so
                // there is no page index to advance between calls.
                var pageCollection = await _insuranceClaimRepository.AllMatchingRandomAsync(fullTextSpecification,
                    pageSize,
                    sortExpression, true, serviceHeader);

                if (pageCollection != null)
                {
                    // The result is projected and paired with the repository's item count in the
                    // same way as the paged search.
                    var memberPolicies = pageCollection.PageCollection.ProjectedAsCollection<InsuranceClaimDTO>();
                    var itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<InsuranceClaimDTO>()
                        { PageCollection = memberPolicies, ItemsCount = itemsCount };
                }
            }

            return null;
        }
    }
}
