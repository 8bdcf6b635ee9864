/*
 * Stores, reads, searches and updates insurance payment records at the application layer, turning
 * InsurancePaymentDTO values into InsurancePayment entities through InsurancePaymentFactory and
 * back through ProjectedAs. Each method that reaches the database does so inside a scope from the
 * shared IDbContextScopeFactory: writes open Create and commit with SaveChangesAsync, and reads
 * open CreateReadOnly and never save. A successful add is followed by a broker message carrying
 * the new payment's Id, sent after the write scope is disposed. Missing input or data comes back
 * as null, or as false for updates, rather than as an exception.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BancassuranceModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePaymentAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    /// <summary>
    /// Keeps no per-call state: each method opens and disposes its own scope from the shared
    /// factory, and the fields are only read.
    /// </summary>
    public class InsurancePaymentAppService : IInsurancePaymentAppService
    {
        #region Private Fields

        /// <summary>
        /// The repository gets no scope argument, yet its Add and Merge are committed by
        /// scope.SaveChangesAsync, so repository calls depend on the scope the calling method has
        /// just opened.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<InsurancePayment> _insurancePaymentRepository;
        /// <summary>
        /// Used only after a successful add, to publish a create message naming the new payment.
        /// </summary>
        private readonly IBrokerService _brokerService; 

        #endregion

        #region Constructors

        /// <summary>
        /// Any null dependency fails here with ArgumentNullException, so the methods below never
        /// null-check their fields.
        /// </summary>
        public InsurancePaymentAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<InsurancePayment> insurancePaymentRepository, IBrokerService brokerService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException(nameof(dbContextScopeFactory));
            if (insurancePaymentRepository == null)
                throw new ArgumentNullException(nameof(insurancePaymentRepository));
            if (brokerService == null)
                throw new ArgumentNullException(nameof(brokerService));

            _dbContextScopeFactory = dbContextScopeFactory;
            _insurancePaymentRepository = insurancePaymentRepository;
            _brokerService = brokerService;
        }

        #endregion

        #region IInsurancePaymentAppService Members

        /// <summary>
        /// Returns null for null input or when the save count is negative; otherwise returns the
        /// saved entity projected back to a DTO.
        /// </summary>
        public async System.Threading.Tasks.Task<InsurancePaymentDTO> AddInsurancePaymentAsync(InsurancePaymentDTO insurancePaymentDTO, ServiceHeader serviceHeader)
        {
            if (insurancePaymentDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The DTO's Id is not passed to the factory, so the new payment's identity comes
                // from the entity, not from the caller.
                InsurancePayment insurancePayment =
                    Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePaymentAgg
                        .InsurancePaymentFactory
                        .CreateInsurancePayment(insurancePaymentDTO.InsurancePolicyId, insurancePaymentDTO.ThirdPartyReference,
                            insurancePaymentDTO.Channel, insurancePaymentDTO.AmountInCents,
                            insurancePaymentDTO.AmountReceivedInCents, insurancePaymentDTO.MNOReference,
                            insurancePaymentDTO.Status, insurancePaymentDTO.SubChannel, insurancePaymentDTO.ProcessingStatus,
                            insurancePaymentDTO.IsThirdPartyNotified,
                            insurancePaymentDTO.ThirdPartyResponse);

                _insurancePaymentRepository.Add(insurancePayment, serviceHeader);
                var result = await scope.SaveChangesAsync(serviceHeader);
                // Projecting from the entity rather than returning the input means the Id sent to
                // the broker below is the one the entity holds. Example: a save count of 0 or 1
                // yields a DTO; only a negative count turns it into null.
                insurancePaymentDTO = result >= 0 ? insurancePayment.ProjectedAs<InsurancePaymentDTO>() : null;
            }

            // Runs after the using block has disposed the scope, so the message goes out only once
            // the save has finished; a null DTO from a failed save skips it.
            if (insurancePaymentDTO != null)
            {
                _brokerService.ProcessInsurance(DMLCommand.Create, MessageCategory.CreateInsurancePayment, serviceHeader,
                    insurancePaymentDTO.Id);
            } 

            return insurancePaymentDTO;

        }

        /// <summary>
        /// Guid.Empty returns null without opening a scope; an id with no stored payment also
        /// yields null through the null-conditional projection.
        /// </summary>
        public async System.Threading.Tasks.Task<InsurancePaymentDTO> FindInsurancePaymentAsync(Guid insurancePaymentId,
            ServiceHeader serviceHeader)
        {
            if (insurancePaymentId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                InsurancePayment insurancePayment = await _insurancePaymentRepository.GetAsync(insurancePaymentId, serviceHeader); 

                return insurancePayment?.ProjectedAs<InsurancePaymentDTO>();
            }
        }

        public async System.Threading.Tasks.Task<List<InsurancePaymentDTO>> FindInsurancePaymentsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                List<InsurancePayment> insurancePayments = await _insurancePaymentRepository.GetAllAsync(serviceHeader); 

                // Returns null, not an empty list, when the repository gives null or no rows, so
                // callers must check for null.
                return insurancePayments?.Any() == true ? insurancePayments.ProjectedAsCollection<InsurancePaymentDTO>() : null;
            }
        }

        public async System.Threading.Tasks.Task<PageCollectionInfo<InsurancePaymentDTO>> FindInsurancePaymentsAsync(string text, int insurancePaymentFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Both the search text and the numeric filter go to
                // InsurancePaymentSpecifications.FullText; how the filter value is read is decided
                // there.
                var specification = Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePaymentAgg.InsurancePaymentSpecifications.FullText(text,
                    insurancePaymentFilter);

                // Results are ordered by SequentialId, so page boundaries stay fixed between
                // calls.
                var orderBy = new List<string> { "SequentialId" };

                var results = await _insurancePaymentRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize,
                    orderBy, true, serviceHeader);

                // A null repository result becomes a null return rather than an empty page;
                // otherwise the page items are projected and ItemsCount is copied unchanged.
                if (results != null)
                {
                    var projectedResults = results.PageCollection.ProjectedAsCollection<InsurancePaymentDTO>();
                    var totalItemsCount = results.ItemsCount;

                    var pageResult = new PageCollectionInfo<InsurancePaymentDTO>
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
        /// Returns false for null input or an unknown Id, and true when the save count is zero or
        /// more.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> UpdateInsurancePaymentAsync(InsurancePaymentDTO insurancePaymentDTO, ServiceHeader serviceHeader)
        {
            if (insurancePaymentDTO == null)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The DTO's Id is used only to find the stored payment; it is not part of the
                // factory call below.
                InsurancePayment insurancePayment =
                    await _insurancePaymentRepository.GetAsync(insurancePaymentDTO.Id, serviceHeader);

                if (insurancePayment != null)
                {
                    // This transient payment only supplies the new values for Merge; it is never
                    // added to the repository itself.
                    InsurancePayment changedInsurancePayment =
                        Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePaymentAgg
                            .InsurancePaymentFactory
                            .CreateInsurancePayment(insurancePaymentDTO.InsurancePolicyId, insurancePaymentDTO.ThirdPartyReference,
                                insurancePaymentDTO.Channel, insurancePaymentDTO.AmountInCents,
                                insurancePaymentDTO.AmountReceivedInCents, insurancePaymentDTO.MNOReference,
                                insurancePaymentDTO.Status, insurancePaymentDTO.SubChannel, insurancePaymentDTO.ProcessingStatus,
                                insurancePaymentDTO.IsThirdPartyNotified,
                                insurancePaymentDTO.ThirdPartyResponse);

                    // Merge carries changedInsurancePayment's values onto the loaded
                    // insurancePayment, and the save in the same scope commits them.
                    _insurancePaymentRepository.Merge(insurancePayment, changedInsurancePayment, serviceHeader);
                    var result = await scope.SaveChangesAsync(serviceHeader);
                    return result >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// daysCap goes to ThirdPartyNotifiableQueries and pageSize to AllMatchingRandomAsync; with
        /// no page index, a caller cannot ask for a later page. The result is reshaped like the
        /// paged search, and a null repository result gives null.
        /// </summary>
        public async System.Threading.Tasks.Task<PageCollectionInfo<InsurancePaymentDTO>> FindThirdPartyNotifiableInsurancePaymentsAsync(int pageSize,
            int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification =
                    Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePaymentAgg
                        .InsurancePaymentSpecifications.ThirdPartyNotifiableQueries(daysCap);

                var orderBy = new List<string> { "SequentialId" };

                var results = await _insurancePaymentRepository.AllMatchingRandomAsync(specification, pageSize,
                    orderBy, true, serviceHeader);

                if (results != null)
                {
                    var projectedResults = results.PageCollection.ProjectedAsCollection<InsurancePaymentDTO>();
                    var totalItemsCount = results.ItemsCount;

                    var pageResult = new PageCollectionInfo<InsurancePaymentDTO>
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
