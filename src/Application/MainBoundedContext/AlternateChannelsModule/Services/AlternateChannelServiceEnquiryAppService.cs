/*
 * Records, searches and fulfills alternate-channel service enquiries on top of a repository and a
 * factory for database-context scopes. Writes open a writable scope: the add path builds an entity
 * through a factory and commits it, and the fulfil path changes every pending match and commits
 * once. Reads open a read-only scope, build a specification, and either page results ordered by
 * SequentialId or count the matches. Entities go back to callers as DTOs through projection, and
 * the repository calls run inside the scope opened by the same method.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelServiceEnquiryAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    public class AlternateChannelServiceEnquiryAppService : IAlternateChannelServiceEnquiryAppService
    {
        /// <summary>
        /// Supplies the unit-of-work scopes; the writable scope created here is what SaveChanges
        /// commits.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<AlternateChannelServiceEnquiry> _alternateChannelServiceEnquiryRepository;

        /// <summary>
        /// Both guards throw ArgumentNullException, so a service can only be built when both
        /// dependencies are given.
        /// </summary>
        public AlternateChannelServiceEnquiryAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<AlternateChannelServiceEnquiry> alternateChannelServiceEnquiryRepository)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (alternateChannelServiceEnquiryRepository == null) throw new ArgumentNullException("alternateChannelServiceEnquiryRepository");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._alternateChannelServiceEnquiryRepository = alternateChannelServiceEnquiryRepository;
        }

        /// <summary>
        /// Returns null in two cases: when the DTO is null, or when SaveChanges reports a negative
        /// count. Otherwise it returns the saved entity projected back to a DTO.
        /// </summary>
        public AlternateChannelServiceEnquiryDTO AddNewAlternateChannelServiceEnquiry(AlternateChannelServiceEnquiryDTO alternateChannelServiceEnquiryDTO, ServiceHeader serviceHeader)
        {
            if (alternateChannelServiceEnquiryDTO != null)
            {
                using (var ctx = _dbContextScopeFactory.Create())
                {
                    // Origin and ServiceType are cast to int because the factory takes them as
                    // integers.
                    AlternateChannelServiceEnquiry aAlternateChannelServiceEnquiry = AlternateChannelServiceEnquiryFactory.CreateAlternateChannelServiceEnquiry(alternateChannelServiceEnquiryDTO.CustomerId, (int)alternateChannelServiceEnquiryDTO.Origin,
                        alternateChannelServiceEnquiryDTO.OriginIdentifier, alternateChannelServiceEnquiryDTO.TransactionCode, (int)alternateChannelServiceEnquiryDTO.ServiceType, alternateChannelServiceEnquiryDTO.Remarks);

                    _alternateChannelServiceEnquiryRepository.Add(aAlternateChannelServiceEnquiry, serviceHeader);

                    // The test is >= 0, so a save that reports zero affected rows still counts as
                    // success.
                    if (ctx.SaveChanges(serviceHeader) >= 0)
                    {
                        return aAlternateChannelServiceEnquiry.ProjectedAs<AlternateChannelServiceEnquiryDTO>();
                    }

                    return null;

                }
            }

            return null;
        }

        /// <summary>
        /// This overload filters by date range, service type, text and customer filter, with no
        /// status criterion.
        /// </summary>
        public PageCollectionInfo<AlternateChannelServiceEnquiryDTO> FindAlternateChannelServiceEnquiries(DateTime startDate, DateTime endDate, int serviceType, string text, int customerFilter,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AlternateChannelServiceEnquirySpecifications.AlternateChannelServiceEnquiryFullText(startDate, endDate, serviceType, text, customerFilter);
                var orderingFields = new List<string> { "SequentialId" };

                // Sorting is by SequentialId alone; pageIndex and pageSize are passed through
                // unchanged.
                var queryResult = _alternateChannelServiceEnquiryRepository.AllMatchingPaged(specification, pageIndex, pageSize, orderingFields, true, serviceHeader);

                // A null repository result gives null to the caller rather than an empty page.
                if (queryResult != null)
                {
                    var alternateChannelServiceEnquiryDTOCollection = queryResult.PageCollection.ProjectedAsCollection<AlternateChannelServiceEnquiryDTO>();
                    var itemsCount = queryResult.ItemsCount;

                    return new PageCollectionInfo<AlternateChannelServiceEnquiryDTO>
                    {
                        PageCollection = alternateChannelServiceEnquiryDTOCollection,
                        ItemsCount = itemsCount
                    };
                }

                return null;

            }
        }

        /// <summary>
        /// This overload matches the one above but adds a status argument to the specification.
        /// </summary>
        public PageCollectionInfo<AlternateChannelServiceEnquiryDTO> FindAlternateChannelServiceEnquiries(DateTime startDate, DateTime endDate, int status, int serviceType, string text, int customerFilter,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AlternateChannelServiceEnquirySpecifications.AlternateChannelServiceEnquiryFullText(startDate, endDate, status, serviceType, text, customerFilter);
                var orderingFields = new List<string> { "SequentialId" };

                var queryResult = _alternateChannelServiceEnquiryRepository.AllMatchingPaged(specification, pageIndex, pageSize, orderingFields, true, serviceHeader);

                if (queryResult != null)
                {
                    var alternateChannelServiceEnquiryDTOCollection = queryResult.PageCollection.ProjectedAsCollection<AlternateChannelServiceEnquiryDTO>();
                    var itemsCount = queryResult.ItemsCount;

                    return new PageCollectionInfo<AlternateChannelServiceEnquiryDTO>
                    {
                        PageCollection = alternateChannelServiceEnquiryDTOCollection,
                        ItemsCount = itemsCount
                    };
                }

                return null;

            }
        }

        /// <summary>
        /// Returns false without opening a scope when the list is null or empty.
        /// </summary>
        public bool FulFillAlternateChannelServiceEnquiries(List<AlternateChannelServiceEnquiryDTO> alternateChannelServiceEnquiryDTOs, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (alternateChannelServiceEnquiryDTOs != null && alternateChannelServiceEnquiryDTOs.Any())
            {
                using (var ctx = _dbContextScopeFactory.Create())
                {
                    // Enquiries that are not found, or are not pending, are skipped without an
                    // error. For example, with two DTOs where one is pending and one is already
                    // fulfilled, only the first changes and the method still returns true.
                    foreach (var itemDTO in alternateChannelServiceEnquiryDTOs)
                    {
                        var aAlternateChannelServiceEnquiry = this._alternateChannelServiceEnquiryRepository.Get(itemDTO.Id, serviceHeader);

                        if (aAlternateChannelServiceEnquiry != null && aAlternateChannelServiceEnquiry.Status == (byte)AlternateChannelServiceStatusType.Pending)
                        {
                            aAlternateChannelServiceEnquiry.Status = (byte)AlternateChannelServiceStatusType.FulFilled;
                            aAlternateChannelServiceEnquiry.FulFilledBy = serviceHeader.ApplicationUserName;
                            // DateTime.Now stamps the server's local time, not UTC.
                            aAlternateChannelServiceEnquiry.FulFilledDate = DateTime.Now;
                        }

                    }

                    // One SaveChanges call commits the whole batch. It returns true for any
                    // non-negative count, including zero when nothing was pending.
                    result = ctx.SaveChanges(serviceHeader) >= 0 ? true : false;
                }
            }

            return result;
        }

        // ValidatePendingAlternateChannelServiceEnquiries
        public bool ValidatePendingAlternateChannelServiceEnquiries(Guid customerId, int serviceType, ServiceHeader serviceHeader)
        {
            // Returns true when the customer already has at least one pending enquiry of the given
            // service type.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The status is fixed to Pending here, so callers cannot ask about other statuses.
                var specification = AlternateChannelServiceEnquirySpecifications.AlternateChannelServiceEnquiryWithCustomerId(customerId, serviceType, (int)AlternateChannelServiceStatusType.Pending);

                var queryResult = _alternateChannelServiceEnquiryRepository.AllMatchingCount(specification, serviceHeader);

                // A count of 0 gives false and any positive count gives true; for example, 3
                // matching pending enquiries gives true.
                if (queryResult == 0) return false;
                else return true;

            }
        }
    }
}
