/*
 * Maps terminal DTOs to domain entities and back, opening a new database context scope for each
 * call. Writes use a read-write scope, build or merge an entity and commit with SaveChanges; reads
 * use a read-only scope and project entities to DTOs. Commissions are stored as separate link
 * entities that pair a terminal id with a commission id. The overloads that take a commission list
 * save the terminal first and then call UpdateCommissions. These run in two scopes one after the
 * other, so the terminal is committed before its commission links are rewritten.
 */
using System;
using System.Collections.Generic;
using Valrezo.EntityFramework.Interfaces;
using Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankTerminalAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankTerminalCommissionAgg;
using Domain.Seedwork.Specification;
using System.Linq;
using Application.MainBoundedContext.DTO.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services

{
    /// <summary>
    /// Every public method checks its input first and returns null or false instead of throwing
    /// when a DTO, id or short code is missing.
    /// </summary>
    public class MobileToBankTerminalAppService : IMobileToBankTerminalAppService
    {
        /// <summary>
        /// Each method creates its own scope from this factory, so no context state is kept between
        /// calls.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly Domain.Seedwork.IRepository<MobileToBankTerminal> _mobileToBankTerminalRepository;
        /// <summary>
        /// Holds the link rows between terminals and commissions, which UpdateCommissions deletes
        /// and recreates as a set.
        /// </summary>
        private readonly Domain.Seedwork.IRepository<MobileToBankTerminalCommission> _mobileToBankTerminalCommissionRepository;


        /// <summary>
        /// The guard clauses make a missing dependency fail at construction rather than at the
        /// first service call.
        /// </summary>
        public MobileToBankTerminalAppService(IDbContextScopeFactory dbContextScopeFactory,
            Domain.Seedwork.IRepository<MobileToBankTerminal> mobileToBankTerminalRepository,
            Domain.Seedwork.IRepository<MobileToBankTerminalCommission> mobileToBankTerminalCommissionRepository
            )
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (mobileToBankTerminalRepository == null)
                throw new ArgumentNullException("mobileToBankTerminalRepository");
            if (mobileToBankTerminalCommissionRepository == null)
                throw new ArgumentNullException("mobileToBankTerminalCommissionRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _mobileToBankTerminalRepository = mobileToBankTerminalRepository;
            _mobileToBankTerminalCommissionRepository = mobileToBankTerminalCommissionRepository;
        }

        /// <summary>
        /// Returns the new terminal projected back to a DTO, or null when the DTO is null; in that
        /// case no scope is opened.
        /// </summary>
        public DTO.AccountsModule.MobileToBankTerminalDTO AddNewMobileToBankTerminal(DTO.AccountsModule.MobileToBankTerminalDTO mobileToBankTerminalDTO, ServiceHeader serviceHeader)
        {
          if(mobileToBankTerminalDTO != null)  
          {
             using(IDbContextScope scope = _dbContextScopeFactory.Create()){
              
                // The factory takes only these six values, so the match flags and the lock state
                // must be set on the entity afterwards.
                MobileToBankTerminal mobileToBankTerminal = MobileToBankTerminalFactory.CreateMobileToBankTerminal(mobileToBankTerminalDTO.ChartOfAccountId, mobileToBankTerminalDTO.PayrollNumberTypeId, mobileToBankTerminalDTO.Description, mobileToBankTerminalDTO.BusinessShortCode, mobileToBankTerminalDTO.BillRefNumberPrefix, mobileToBankTerminalDTO.CollectionAccountPadding);
                  
                mobileToBankTerminal.MatchByPayrollNumberType = mobileToBankTerminalDTO.MatchByPayrollNumberType;
                mobileToBankTerminal.MatchByMSISDN = mobileToBankTerminalDTO.MatchByMSISDN;
                mobileToBankTerminal.TrackAggregateExcess = mobileToBankTerminalDTO.TrackAggregateExcess;

                // Lock state is set in both directions, so the entity's lock flag always matches
                // IsLocked whatever the factory's default is.
                if(mobileToBankTerminalDTO.IsLocked)
                    mobileToBankTerminal.Lock();
                else
                    mobileToBankTerminal.UnLock();

                _mobileToBankTerminalRepository.Add(mobileToBankTerminal, serviceHeader);
                // Projection happens after SaveChanges and still inside the scope, so the returned
                // DTO is built from the saved entity.
                scope.SaveChanges(serviceHeader);

                return mobileToBankTerminal.ProjectedAs<DTO.AccountsModule.MobileToBankTerminalDTO>();
             }
            }

         return null;
        }

        /// <summary>
        /// The result reports only whether the terminal was created; the result of
        /// UpdateCommissions is discarded.
        /// </summary>
        public bool AddNewMobileToBankTerminal(DTO.AccountsModule.MobileToBankTerminalDTO mobileToBankTerminalDTO, List<DTO.AccountsModule.CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            var mobileToBankTerminalDTO_ = this.AddNewMobileToBankTerminal(mobileToBankTerminalDTO, serviceHeader);

            // Uses the Id of the returned DTO, because the incoming DTO was only the input to the
            // factory.
            if (mobileToBankTerminalDTO_ != null && commissionDTOs != null)
                this.UpdateCommissions(mobileToBankTerminalDTO_.Id, commissionDTOs, serviceHeader);

            return mobileToBankTerminalDTO_ != null;
        }

        /// <summary>
        /// Returns false when the DTO is null or no terminal has its Id; otherwise returns the
        /// result of the save.
        /// </summary>
        public bool UpdateMobileToBankTerminal(DTO.AccountsModule.MobileToBankTerminalDTO mobileToBankTerminalDTO, ServiceHeader serviceHeader)
        {
            if(mobileToBankTerminalDTO != null)
            {
                using(IDbContextScope scope = this._dbContextScopeFactory.Create()){
                    // Loads the persisted entity by the DTO's Id; this is the target of the merge
                    // below.
                    MobileToBankTerminal mobileToBankTerminal = this._mobileToBankTerminalRepository.Get(mobileToBankTerminalDTO.Id, serviceHeader);

                    if(mobileToBankTerminal != null)
                    {
                      // Builds a detached entity from the DTO with the same steps as creation, and
                      // Merge receives it as the new values for the persisted one.
                      MobileToBankTerminal mobileToBankTerminalDirty = MobileToBankTerminalFactory.CreateMobileToBankTerminal(mobileToBankTerminalDTO.ChartOfAccountId, mobileToBankTerminalDTO.PayrollNumberTypeId, mobileToBankTerminalDTO.Description, mobileToBankTerminalDTO.BusinessShortCode, mobileToBankTerminalDTO.BillRefNumberPrefix, mobileToBankTerminalDTO.CollectionAccountPadding);
                      
                      mobileToBankTerminalDirty.MatchByPayrollNumberType = mobileToBankTerminalDTO.MatchByPayrollNumberType;
                      mobileToBankTerminalDirty.MatchByMSISDN = mobileToBankTerminalDTO.MatchByMSISDN;
                      mobileToBankTerminalDirty.TrackAggregateExcess = mobileToBankTerminalDTO.TrackAggregateExcess;

                      if(mobileToBankTerminalDTO.IsLocked)
                          mobileToBankTerminalDirty.Lock();
                      else
                          mobileToBankTerminalDirty.UnLock();

                      this._mobileToBankTerminalRepository.Merge(mobileToBankTerminal, mobileToBankTerminalDirty, serviceHeader);

                      // SaveChanges returns a count, and ">= 0" makes a save that changed zero
                      // rows still report success.
                      return scope.SaveChanges(serviceHeader) >= 0;
                    }
                    else
                        return false;
                }
            }else
                return false;
        }

        /// <summary>
        /// Commissions are rewritten only when the terminal update succeeded; a null list leaves
        /// the existing links alone, while an empty list removes them all.
        /// </summary>
        public bool UpdateMobileToBankTerminal(DTO.AccountsModule.MobileToBankTerminalDTO mobileToBankTerminalDTO,
            List<DTO.AccountsModule.CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            bool status = this.UpdateMobileToBankTerminal(mobileToBankTerminalDTO, serviceHeader);

            if (status && commissionDTOs != null)
                this.UpdateCommissions(mobileToBankTerminalDTO.Id, commissionDTOs, serviceHeader);

            return status;
        }

        /// <summary>
        /// Returns null rather than an empty list when there are no terminals, so callers must
        /// check for null.
        /// </summary>
        public List<DTO.AccountsModule.MobileToBankTerminalDTO> FindMobileToBankTerminals(ServiceHeader serviceHeader)
        {
            using (IDbContextReadOnlyScope scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var mobileToBankTerminals = this._mobileToBankTerminalRepository.GetAll(serviceHeader);

                if (mobileToBankTerminals != null && mobileToBankTerminals.Any())
                {
                    return mobileToBankTerminals.ProjectedAsCollection<DTO.AccountsModule.MobileToBankTerminalDTO>();
                }
                else
                    return null;
            }
        }

        public PageCollectionInfo<DTO.AccountsModule.MobileToBankTerminalDTO> FindMobileToBankTerminals(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (IDbContextReadOnlyScope scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                // The default specification is paged with the same SequentialId ordering as the
                // full-text search below.
                var specification = MobileToBankTerminalSpecifications.DefaultSpec();

                var order_fields = new List<string>(new string[] { "SequentialId" });

                // The order field and flag are passed straight through, and paging values are not
                // checked here.
                var mobileToBankTerminals = this._mobileToBankTerminalRepository.AllMatchingPaged(specification, pageIndex, pageSize, order_fields, true, serviceHeader);

                if (mobileToBankTerminals != null)
                {
                    var mobileToBankTerminalDTOs = mobileToBankTerminals.PageCollection.ProjectedAsCollection<DTO.AccountsModule.MobileToBankTerminalDTO>();
                    // ItemsCount is taken unchanged from the repository result, so it is the count
                    // the repository reports and not the size of this page.
                    var itemsCount = mobileToBankTerminals.ItemsCount;

                    return new PageCollectionInfo<DTO.AccountsModule.MobileToBankTerminalDTO>
                    {
                        PageCollection = mobileToBankTerminalDTOs,
                        ItemsCount = itemsCount
                    };
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Same as the paged overload above, except that the text filters the rows through the
        /// full-text specification.
        /// </summary>
        public PageCollectionInfo<DTO.AccountsModule.MobileToBankTerminalDTO> FindMobileToBankTerminals(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (IDbContextReadOnlyScope scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MobileToBankTerminalSpecifications.MobileToBankTerminalFullText(text);

                var order_fields = new List<string>(new string[] { "SequentialId" });

                var mobileToBankTerminals = this._mobileToBankTerminalRepository.AllMatchingPaged(specification, pageIndex, pageSize, order_fields, true, serviceHeader);

                if (mobileToBankTerminals != null)
                {
                    var mobileToBankTerminalDTOs = mobileToBankTerminals.PageCollection.ProjectedAsCollection<DTO.AccountsModule.MobileToBankTerminalDTO>();
                    var itemsCount = mobileToBankTerminals.ItemsCount;

                    return new PageCollectionInfo<DTO.AccountsModule.MobileToBankTerminalDTO>
                    {
                        PageCollection = mobileToBankTerminalDTOs,
                        ItemsCount = itemsCount
                    };
                }
                else
                    return null;
            }
        }


        /// <summary>
        /// Returns every terminal with the given short code, or null when none match; the code is
        /// passed through without a blank check.
        /// </summary>
        public List<DTO.AccountsModule.MobileToBankTerminalDTO> FindMobileToBankTerminalsByBusinessShortCode(string businessShortCode, ServiceHeader serviceHeader)
        {
            using (IDbContextReadOnlyScope scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MobileToBankTerminalSpecifications.MobileToBankTerminalWithBusinessShortCode(businessShortCode);

                var mobileToBankTerminals = this._mobileToBankTerminalRepository.AllMatching(specification, serviceHeader);

                if (mobileToBankTerminals != null && mobileToBankTerminals.Any())
                {
                    var result = mobileToBankTerminals.ProjectedAsCollection<DTO.AccountsModule.MobileToBankTerminalDTO>();

                    return result;
                }
                else
                    return null;
            }
        }

        public DTO.AccountsModule.MobileToBankTerminalDTO FindMobileToBankTerminal(Guid mobileToBankTerminalId, ServiceHeader serviceHeader)
        {
            // An empty Guid returns null before any scope is opened.
            if(mobileToBankTerminalId != Guid.Empty)
            {
                using(IDbContextReadOnlyScope scope = this._dbContextScopeFactory.CreateReadOnly())
                {
                    var mobileToBankTerminal = this._mobileToBankTerminalRepository.Get(mobileToBankTerminalId, serviceHeader);

                    if(mobileToBankTerminal != null)
                        return mobileToBankTerminal.ProjectedAs<DTO.AccountsModule.MobileToBankTerminalDTO>();
                    else
                        return null;
                }
            }
            else
                return null;
        }

        public DTO.AccountsModule.MobileToBankTerminalDTO FindMobileToBankTerminal(string businessShortCode, ServiceHeader serviceHeader)
        {
            // A null, empty or whitespace short code returns null without querying.
            if(!string.IsNullOrWhiteSpace(businessShortCode))
            {
                using (IDbContextReadOnlyScope scope = this._dbContextScopeFactory.CreateReadOnly())
                {
                    var specification = MobileToBankTerminalSpecifications.MobileToBankTerminalWithBusinessShortCode(businessShortCode);

                    var mobileToBankTerminals = this._mobileToBankTerminalRepository.AllMatching(specification, serviceHeader);

                    if (mobileToBankTerminals != null && mobileToBankTerminals.Any())
                    {
                        // When several terminals share the code, only the first item of the
                        // projected list is returned.
                        return mobileToBankTerminals.ProjectedAsCollection<DTO.AccountsModule.MobileToBankTerminalDTO>()[0];
                    }
                    else
                        return null;
                }

            }else
                return null;

        }

        #region Commissions

        /// <summary>
        /// Returns the commission objects nested in each link DTO instead of the link DTOs
        /// themselves.
        /// </summary>
        public List<DTO.AccountsModule.CommissionDTO> FindCommissions(Guid mobileToBankTerminalId, ServiceHeader serviceHeader)
        {
            if(mobileToBankTerminalId != Guid.Empty)
            {
                using (IDbContextReadOnlyScope scope = this._dbContextScopeFactory.CreateReadOnly())
                {
                    var specCommissions = MobileToBankTerminalCommissionSpecifications.MobileToBankTerminalCommissionWithMobileToBankTerminalId(mobileToBankTerminalId);

                    var mobileToBankTerminalCommissions = this._mobileToBankTerminalCommissionRepository.AllMatching(specCommissions, serviceHeader);

                    // A non-null but empty result produces an empty list here, unlike the terminal
                    // finders, which return null when nothing matches.
                    if (mobileToBankTerminalCommissions != null)
                    {
                        // Links are projected to the link DTO type first, and its Commission
                        // property is then taken from each one.
                        var commissionDTOs = mobileToBankTerminalCommissions.ProjectedAsCollection<DTO.AccountsModule.MobileToBankTerminalCommissionDTO>().Select(p => p.Commission).ToList();

                        return commissionDTOs;
                    }
                    else
                        return null;
                }

            }else
                return null;
        }

        /// <summary>
        /// Replaces the terminal's whole commission set with the given list in one scope; a null
        /// list or an unknown terminal returns false and changes nothing.
        /// </summary>
        public bool UpdateCommissions(Guid mobileToBankTerminalId, List<DTO.AccountsModule.CommissionDTO> commissions, ServiceHeader serviceHeader)
        {
            if(commissions != null)
            {
                using (IDbContextScope scope = this._dbContextScopeFactory.Create())
                {
                    // The terminal must exist before any link is removed, so a bad id leaves the
                    // existing links in place.
                    MobileToBankTerminal mobileToBankTerminal = this._mobileToBankTerminalRepository.Get(mobileToBankTerminalId, serviceHeader);

                    if(mobileToBankTerminal != null)
                    {
                        var specCommissions = MobileToBankTerminalCommissionSpecifications.MobileToBankTerminalCommissionWithMobileToBankTerminalId(mobileToBankTerminalId);

                        var mobileToBankTerminalCommission_ = this._mobileToBankTerminalCommissionRepository.AllMatching(specCommissions, serviceHeader);

                        // Every existing link is removed before new ones are added. For example,
                        // links to A and B with a new list of B and C end as exactly B and C.
                        if (mobileToBankTerminalCommission_ != null)
                            mobileToBankTerminalCommission_.ForEach(x => this._mobileToBankTerminalCommissionRepository.Remove(x, serviceHeader));

                        // An empty list leaves the terminal with no links at all after the save.
                        if(commissions.Any())
                        {
                            foreach (var commissionDTO in commissions)
                            {
                                // Each list entry gets its own link, so a commission id that
                                // appears twice is added twice.
                                var q_= MobileToBankTerminalCommissionFactory.CreateMobileToBankTerminalCommission(mobileToBankTerminal.Id, commissionDTO.Id);
                                this._mobileToBankTerminalCommissionRepository.Add(q_, serviceHeader);
                            }
                        }

                        // The removals and additions are committed by this single SaveChanges
                        // call.
                        return scope.SaveChanges(serviceHeader) >= 0;
                    }
                    else
                        return false;
                }

            }else
                return false;
        }

        #endregion

    }
}
