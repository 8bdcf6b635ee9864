/*
 * Reads posting periods and judges value dates against the current one. The current period is the
 * first match of PostingPeriodSpecifications.CurrentPostingPeriod, read in a read-only scope and
 * projected to PostingPeriodDTO. FindCachedCurrentPostingPeriod keeps that result in the app cache
 * for five minutes per application domain. EvaluateValueDateValidity calls the uncached lookup, so
 * it reads the stored period on each call that reaches it.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public class PostingPeriodAppService : IPostingPeriodAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<PostingPeriod> _postingPeriodRepository;
        private readonly IAppCache _appCache;

        /// <summary>
        /// All three dependencies are required; a null one throws ArgumentNullException.
        /// </summary>
        public PostingPeriodAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<PostingPeriod> postingPeriodRepository, IAppCache appCache)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (postingPeriodRepository == null)
                throw new ArgumentNullException("postingPeriodRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _postingPeriodRepository = postingPeriodRepository;
            _appCache = appCache;
        }

        #region IPostingPeriodAppService Members

        public PostingPeriodDTO FindCurrentPostingPeriod(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var postingPeriods = _postingPeriodRepository.AllMatching(PostingPeriodSpecifications.CurrentPostingPeriod(), serviceHeader);

                // If the specification matches more than one period, only the first one returned
                // is used; none gives null.
                return postingPeriods.Count > 0 ? postingPeriods[0].ProjectedAs<PostingPeriodDTO>() : null;
            }
        }

        public PostingPeriodDTO FindCachedCurrentPostingPeriod(ServiceHeader serviceHeader)
        {
            // The key holds only the application domain name, so every caller in a domain shares
            // one entry. A period opened or closed may stay unseen on this path for up to five
            // minutes.
            return _appCache.GetOrAdd(string.Format("CurrentPostingPeriod_{0}", serviceHeader.ApplicationDomainName), () => FindCurrentPostingPeriod(serviceHeader), DateTimeOffset.Now.AddMinutes(5));
        }

        public PostingPeriodDTO FindPostingPeriod(Guid postingPeriodId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a scope.
            if (postingPeriodId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var postingPeriod = _postingPeriodRepository.Get(postingPeriodId, serviceHeader);

                return postingPeriod != null ? postingPeriod.ProjectedAs<PostingPeriodDTO>() : null;
            }
        }

        /// <summary>
        /// A value date is valid when it falls within the current posting period, or whenever the
        /// caller is permitted to override it.
        /// </summary>
        public bool EvaluateValueDateValidity(DateTime valueDate, bool valueDateOverridePermitted, ServiceHeader serviceHeader)
        {
            // The override is checked first, so a permitted caller needs no current period at all,
            // even when none exists.
            if (valueDateOverridePermitted)
                return true;

            var postingPeriodDTO = FindCurrentPostingPeriod(serviceHeader);

            // Only the date parts are compared and both ends are inclusive: a value date at 23:59
            // on the period's last day passes, while one at 00:00 on the next day fails. With no
            // current period, the date is invalid.
            return postingPeriodDTO != null && valueDate.Date >= postingPeriodDTO.DurationStartDate.Date && valueDate.Date <= postingPeriodDTO.DurationEndDate.Date;
        }

        #endregion
    }
}
