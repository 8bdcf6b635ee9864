/*
 * Manages banker's cheque books, their numbered leaves and the commissions linked to each book. A
 * new book is saved together with one leaf per number in its range. After that, single leaves move
 * from Vacant to Written to Printed, and a leaf that is neither Written nor Printed can be flagged
 * or unflagged. Each write method opens its own scope from the scope factory and commits with one
 * SaveChanges, while reads use a read-only scope and return DTO projections. The overloads that
 * take commissions save the book first, then call UpdateCommissions in a second scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeBookAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeCommissionAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeLeafAgg;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    ///     BankersChequeBook Application Service contract implementation
    /// </summary>
    public class BankersChequeBookAppService : IBankersChequeBookAppService
    {
        /// <summary>
        /// Creates the unit-of-work scopes; every public method that touches the database opens and
        /// disposes its own scope, so no state is kept between calls.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Repositories for books, leaves and book-to-commission link rows; changes made through
        /// them are committed by the SaveChanges of the surrounding scope.
        /// </summary>
        private readonly IRepository<BankersChequeBook> _bankersChequeBookRepository;
        private readonly IRepository<BankersChequeLeaf> _bankersChequeLeafRepository;
        private readonly IRepository<BankersChequeCommission> _bankersChequeCommissionRepository;
        /// <summary>
        /// Used only by FindCachedCommissions.
        /// </summary>
        private readonly IAppCache _appCache;

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException with that
        /// parameter's name before any field is assigned.
        /// </summary>
        public BankersChequeBookAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<BankersChequeBook> bankersChequeBookRepository, IRepository<BankersChequeLeaf> bankersChequeLeafRepository, IRepository<BankersChequeCommission> bankersChequeCommissionRepository, IAppCache appCache)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (bankersChequeBookRepository == null)
                throw new ArgumentNullException("bankersChequeBookRepository");
            if (bankersChequeLeafRepository == null)
                throw new ArgumentNullException("bankersChequeLeafRepository");
            if (bankersChequeCommissionRepository == null)
                throw new ArgumentNullException("bankersChequeCommissionRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _bankersChequeBookRepository = bankersChequeBookRepository;
            _bankersChequeLeafRepository = bankersChequeLeafRepository;
            _bankersChequeCommissionRepository = bankersChequeCommissionRepository;

            this._appCache = appCache;
        }

        #region IBankersChequeBookAppService Members

        /// <summary>
        /// Returns null without touching the database when the DTO is null or the computed final
        /// leaf number is not above zero. Otherwise the book and its leaves are saved together and
        /// the stored book is returned as a DTO.
        /// </summary>
        public BankersChequeBookDTO AddNewBankersChequeBook(BankersChequeBookDTO bankersChequeBookDTO, ServiceHeader serviceHeader)
        {
            if (bankersChequeBookDTO != null)
            {
                // Last leaf number of the inclusive range, e.g. InitialLeafNumber 101 with
                // NumberOfLeaves 50 gives 101 + 50 - 1 = 150. With InitialLeafNumber 1 and
                // NumberOfLeaves 0 it is 0, so nothing is created.
                var finalLeafNumber = bankersChequeBookDTO.InitialLeafNumber + bankersChequeBookDTO.NumberOfLeaves - 1;
                if (finalLeafNumber > 0)
                {
                    using (var scope = _dbContextScopeFactory.Create())
                    {
                        // After the factory builds the entity, its SerialNumber is set from
                        // MAX(SerialNumber) + 1 over the prefixed BankersChequeBooks table. On an
                        // empty table, ISNULL turns the missing maximum into 0, so the first book
                        // gets 1.
                        var bankersChequeBook =
                            BankersChequeBookFactory.CreateBankersChequeBook(bankersChequeBookDTO.BankLinkageId,
                                                                             bankersChequeBookDTO.NumberOfLeaves,
                                                                             bankersChequeBookDTO.InitialLeafNumber,
                                                                             bankersChequeBookDTO.Remarks);
                        // Set the SerialNumber
                        bankersChequeBook.SerialNumber =
                            _bankersChequeBookRepository.DatabaseSqlQuery<int>(
                                string.Format("SELECT ISNULL(MAX(SerialNumber),0) + 1 AS Expr1 FROM {0}BankersChequeBooks", DefaultSettings.Instance.TablePrefix),
                                serviceHeader).
                                FirstOrDefault();

                        // The book is added before the leaves, and each leaf is linked through
                        // bankersChequeBook.Id. That Id is read here, before SaveChanges has run.
                        _bankersChequeBookRepository.Add(bankersChequeBook, serviceHeader);

                        // The range is inclusive at both ends, so 101 to 150 creates 50 leaves,
                        // each starting in the state the leaf factory gives it. If the final
                        // number is below the initial one, no leaves are added but the book is
                        // still saved.
                        for (var i = bankersChequeBook.InitialLeafNumber; i <= finalLeafNumber; i++)
                        {
                            var bankersChequeLeaf = BankersChequeLeafFactory.CreateBankersChequeLeaf(bankersChequeBook.Id, i);
                            _bankersChequeLeafRepository.Add(bankersChequeLeaf, serviceHeader);
                        }

                        // A single commit stores the book and all its leaves, so they are written
                        // together rather than one leaf at a time.
                        scope.SaveChanges(serviceHeader);

                        return bankersChequeBook.ProjectedAs<BankersChequeBookDTO>();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the book first and touches commissions only when that returns a DTO. The commission
        /// update then runs with the new book's Id, and its boolean result is not returned.
        /// </summary>
        public BankersChequeBookDTO AddNewBankersChequeBook(BankersChequeBookDTO bankersChequeBookDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            bankersChequeBookDTO = AddNewBankersChequeBook(bankersChequeBookDTO, serviceHeader);
            if (bankersChequeBookDTO != null)
            {
                UpdateCommissions(bankersChequeBookDTO.Id, commissionDTOs, serviceHeader);
            }
            return bankersChequeBookDTO;
        }

        /// <summary>
        /// Builds a fresh entity from the DTO, then copies SerialNumber, InitialLeafNumber and
        /// NumberOfLeaves back from the stored book. Through this path, only BankLinkageId, Remarks
        /// and the lock flag come from the client, so an update cannot renumber the book or change
        /// its leaf range.
        /// </summary>
        public bool UpdateBankersChequeBook(BankersChequeBookDTO bankersChequeBookDTO, ServiceHeader serviceHeader)
        {
            if (bankersChequeBookDTO != null && bankersChequeBookDTO.Id != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var databaseBankersChequeBook = _bankersChequeBookRepository.Get(bankersChequeBookDTO.Id, serviceHeader);
                    if (databaseBankersChequeBook != null)
                    {
                        var updatedBankersChequeBook =
                            BankersChequeBookFactory.CreateBankersChequeBook(bankersChequeBookDTO.BankLinkageId, bankersChequeBookDTO.NumberOfLeaves, bankersChequeBookDTO.InitialLeafNumber, bankersChequeBookDTO.Remarks);
                        updatedBankersChequeBook.SerialNumber = databaseBankersChequeBook.SerialNumber;
                        updatedBankersChequeBook.InitialLeafNumber = databaseBankersChequeBook.InitialLeafNumber;
                        updatedBankersChequeBook.NumberOfLeaves = databaseBankersChequeBook.NumberOfLeaves;

                        // IsLocked is mapped to the entity's Lock or UnLock method rather than
                        // assigned directly.
                        if (bankersChequeBookDTO.IsLocked)
                            updatedBankersChequeBook.Lock();
                        else
                            updatedBankersChequeBook.UnLock();

                        // The stored entity and the rebuilt one are handed to Merge, and the
                        // change is committed by the SaveChanges below.
                        _bankersChequeBookRepository.Merge(databaseBankersChequeBook, updatedBankersChequeBook, serviceHeader);

                        // Any non-negative SaveChanges result counts as success, so an update that
                        // changes no rows still returns true.
                        return scope.SaveChanges(serviceHeader) >= 0;
                    }
                    return false; // Persistence error: Unable to find the entity sent to update
                }
            }
            return false; // Application error: Recieved null or invalid DTO from client
        }

        /// <summary>
        /// Commissions are replaced only after the book update returns true. A false result skips
        /// them, and the commission update's own result does not affect the returned value.
        /// </summary>
        public bool UpdateBankersChequeBook(BankersChequeBookDTO bankersChequeBookDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            var completedSuccessfully = UpdateBankersChequeBook(bankersChequeBookDTO, serviceHeader);
            if (completedSuccessfully)
            {
                UpdateCommissions(bankersChequeBookDTO.Id, commissionDTOs, serviceHeader);
            }
            return completedSuccessfully;
        }

        /// <summary>
        /// Moves a leaf from Vacant to Written and records payee, amount, reference, the acting
        /// user and the time. A leaf in any other status is left unchanged and the method returns
        /// false, the same result as a missing leaf.
        /// </summary>
        public bool WriteChequeLeaf(BankersChequeLeafDTO bankersChequeLeafDTO, ServiceHeader serviceHeader)
        {
            if (bankersChequeLeafDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var databaseBankersChequeLeaf = _bankersChequeLeafRepository.Get(bankersChequeLeafDTO.Id, serviceHeader);
                    // This status check enforces the leaf lifecycle: only a Vacant leaf can be
                    // written, so a leaf is never overwritten once it has been filled in.
                    if (databaseBankersChequeLeaf != null && databaseBankersChequeLeaf.Status == (byte)BankersChequeLeafStatus.Vacant)
                    {
                        databaseBankersChequeLeaf.Status = (byte)BankersChequeLeafStatus.Written;
                        databaseBankersChequeLeaf.Payee = bankersChequeLeafDTO.Payee;
                        databaseBankersChequeLeaf.Amount = bankersChequeLeafDTO.Amount;
                        databaseBankersChequeLeaf.Reference = bankersChequeLeafDTO.Reference;
                        databaseBankersChequeLeaf.WrittenBy = serviceHeader.ApplicationUserName;
                        // DateTime.Now gives the server's local time, not UTC.
                        databaseBankersChequeLeaf.WrittenDate = DateTime.Now;
                        
                        return scope.SaveChanges(serviceHeader) >= 0;
                    }
                    return false; // Persistence error: Unable to find the entity sent to update
                }
            }
            return false; // Application error: Recieved null or invalid DTO from client
        }

        /// <summary>
        /// Second step of the lifecycle: only a Written leaf becomes Printed, stamped with the
        /// current user and local time. Vacant, Flagged and already Printed leaves return false.
        /// </summary>
        public bool PrintChequeLeaf(BankersChequeLeafDTO bankersChequeLeafDTO, ServiceHeader serviceHeader)
        {
            if (bankersChequeLeafDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var databaseBankersChequeLeaf = _bankersChequeLeafRepository.Get(bankersChequeLeafDTO.Id, serviceHeader);
                    if (databaseBankersChequeLeaf != null && databaseBankersChequeLeaf.Status == (byte)BankersChequeLeafStatus.Written)
                    {
                        databaseBankersChequeLeaf.Status = (byte)BankersChequeLeafStatus.Printed;
                        databaseBankersChequeLeaf.PrintedBy = serviceHeader.ApplicationUserName;
                        databaseBankersChequeLeaf.PrintedDate = DateTime.Now;

                        return scope.SaveChanges(serviceHeader) >= 0;
                    }
                    return false; // Persistence error: Unable to find the entity sent to update
                }
            }
            return false; // Application error: Recieved null or invalid DTO from client
        }

        /// <summary>
        /// Flagging is refused once a leaf is Written or Printed. Any other status, including
        /// Vacant or already Flagged, passes the check, and the DTO's ManagementAction then chooses
        /// what happens.
        /// </summary>
        public bool FlagChequeLeaf(BankersChequeLeafDTO bankersChequeLeafDTO, ServiceHeader serviceHeader)
        {
            if (bankersChequeLeafDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var databaseBankersChequeLeaf = _bankersChequeLeafRepository.Get(bankersChequeLeafDTO.Id, serviceHeader);
                    if (databaseBankersChequeLeaf != null && !databaseBankersChequeLeaf.Status.In((byte)BankersChequeLeafStatus.Written, (byte)BankersChequeLeafStatus.Printed))
                    {
                        // ManagementAction is cast straight to the enum. Any value other than Flag
                        // or Unflag changes nothing, yet SaveChanges still runs and the method
                        // returns true.
                        switch ((BankersChequeLeafManagementAction)bankersChequeLeafDTO.ManagementAction)
                        {
                            case BankersChequeLeafManagementAction.Flag:
                                // A flagged leaf reuses the WrittenBy, WrittenDate and Reference
                                // fields to record who flagged it, when and why.
                                databaseBankersChequeLeaf.Status = (byte)BankersChequeLeafStatus.Flagged;
                                databaseBankersChequeLeaf.WrittenBy = serviceHeader.ApplicationUserName;
                                databaseBankersChequeLeaf.WrittenDate = DateTime.Now;
                                databaseBankersChequeLeaf.Reference = bankersChequeLeafDTO.Reference;
                                break;

                            case BankersChequeLeafManagementAction.Unflag:
                                // Unflagging returns the leaf to Vacant and clears the flag
                                // details so it can be written again. Unflagging a leaf that is
                                // already Vacant also succeeds.
                                databaseBankersChequeLeaf.Status = (byte)BankersChequeLeafStatus.Vacant;
                                databaseBankersChequeLeaf.WrittenBy = null;
                                databaseBankersChequeLeaf.WrittenDate = null;
                                databaseBankersChequeLeaf.Reference = null;
                                break;

                            default:
                                break;
                        }

                        return scope.SaveChanges(serviceHeader) >= 0;
                    }
                    return false; // Persistence error: Unable to find the entity sent to update
                }
            }
            return false; // Application error: Recieved null or invalid DTO from client
        }

        /// <summary>
        /// Returns null, not an empty list, when there are no books.
        /// </summary>
        public List<BankersChequeBookDTO> FindBankersChequeBooks(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var bankersChequeBooks = _bankersChequeBookRepository.GetAll(serviceHeader);

                if (bankersChequeBooks != null && bankersChequeBooks.Any())
                {
                    return bankersChequeBooks.ProjectedAsCollection<BankersChequeBookDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Full-text search over all books, paged and sorted on SequentialId. ItemsCount is the
        /// total number of matches, not just the size of the returned page.
        /// </summary>
        public PageCollectionInfo<BankersChequeBookDTO> FindBankersChequeBooks(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specificationBankersChequeBooks = BankersChequeBookSpecifications.BankersChequeBookFullText(text);

                var sortingColumns = new List<string> { "SequentialId" };
                var fetchedBankersChequeBooks = _bankersChequeBookRepository.AllMatchingPaged(specificationBankersChequeBooks, pageIndex, pageSize, sortingColumns, true, serviceHeader);

                if (fetchedBankersChequeBooks != null)
                {
                    var pageCollection = fetchedBankersChequeBooks.PageCollection.ProjectedAsCollection<BankersChequeBookDTO>();

                    var totalPageCollectionItemsCount = fetchedBankersChequeBooks.ItemsCount;

                    var result = new PageCollectionInfo<BankersChequeBookDTO> { PageCollection = pageCollection, ItemsCount = totalPageCollectionItemsCount };

                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// Same search restricted to the given branches. A null or empty branchIds returns null
        /// rather than an unfiltered result.
        /// </summary>
        public PageCollectionInfo<BankersChequeBookDTO> FindBankersChequeBooks(List<Guid> branchIds, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            if (branchIds != null && branchIds.Any())
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var specificationBankersChequeBooks = BankersChequeBookSpecifications.BankersChequeBookFullText(text, branchIds.ExtendedToArray());

                    var sortingColumns = new List<string> { "SequentialId" };
                    var fetchedBankersChequeBooks = _bankersChequeBookRepository.AllMatchingPaged(specificationBankersChequeBooks, pageIndex, pageSize, sortingColumns, true, serviceHeader);

                    if (fetchedBankersChequeBooks != null)
                    {
                        var pageCollection = fetchedBankersChequeBooks.PageCollection.ProjectedAsCollection<BankersChequeBookDTO>();

                        var totalPageCollectionItemsCount = fetchedBankersChequeBooks.ItemsCount;

                        var result = new PageCollectionInfo<BankersChequeBookDTO> { PageCollection = pageCollection, ItemsCount = totalPageCollectionItemsCount };

                        return result;
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// An empty Guid returns null without opening a scope; so does an Id that matches no book.
        /// </summary>
        public BankersChequeBookDTO FindBankersChequeBook(Guid bankersChequeBookId, ServiceHeader serviceHeader)
        {
            if (bankersChequeBookId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var bankersChequeBook = _bankersChequeBookRepository.Get(bankersChequeBookId, serviceHeader);

                    if (bankersChequeBook != null)
                    {
                        return bankersChequeBook.ProjectedAs<BankersChequeBookDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Same pattern as the book lookup: an empty Guid or an unknown Id both give null.
        /// </summary>
        public BankersChequeLeafDTO FindBankersChequeLeaf(Guid bankersChequeLeafId, ServiceHeader serviceHeader)
        {
            if (bankersChequeLeafId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var bankersChequeLeaf = _bankersChequeLeafRepository.Get(bankersChequeLeafId, serviceHeader);

                    if (bankersChequeLeaf != null)
                    {
                        return bankersChequeLeaf.ProjectedAs<BankersChequeLeafDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every leaf of one book, using the leaf specification with an empty search text.
        /// Null is returned instead of an empty list when none match.
        /// </summary>
        public List<BankersChequeLeafDTO> FindBankersChequeLeaves(Guid bankersChequeBookId, ServiceHeader serviceHeader)
        {
            if (bankersChequeBookId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var specificationBankersChequeLeaves = BankersChequeLeafSpecifications.BankersChequeLeafWithBankersChequeBookId(bankersChequeBookId, string.Empty);

                    var fetchedBankersChequeLeaves = _bankersChequeLeafRepository.AllMatching(specificationBankersChequeLeaves, serviceHeader);

                    if (fetchedBankersChequeLeaves != null && fetchedBankersChequeLeaves.Any())
                    {
                        return fetchedBankersChequeLeaves.ProjectedAsCollection<BankersChequeLeafDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Paged form of the leaf query, where text filters the book's leaves and results are
        /// sorted on SequentialId.
        /// </summary>
        public PageCollectionInfo<BankersChequeLeafDTO> FindBankersChequeLeaves(Guid bankersChequeBookId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            if (bankersChequeBookId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var specificationBankersChequeLeaves = BankersChequeLeafSpecifications.BankersChequeLeafWithBankersChequeBookId(bankersChequeBookId, text);

                    var sortingColumns = new List<string> { "SequentialId" };
                    var fetchedBankersChequeLeaves = _bankersChequeLeafRepository.AllMatchingPaged(specificationBankersChequeLeaves, pageIndex, pageSize, sortingColumns, true, serviceHeader);

                    if (fetchedBankersChequeLeaves != null)
                    {
                        var pageCollection = fetchedBankersChequeLeaves.PageCollection.ProjectedAsCollection<BankersChequeLeafDTO>();

                        var totalPageCollectionItemsCount = fetchedBankersChequeLeaves.ItemsCount;

                        var result = new PageCollectionInfo<BankersChequeLeafDTO> { PageCollection = pageCollection, ItemsCount = totalPageCollectionItemsCount };

                        return result;
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the link rows for a book, projects them to BankersChequeBookCommission DTOs and
        /// returns each one's Commission. Unlike the other list lookups, a book with no links gives
        /// an empty list rather than null.
        /// </summary>
        public List<CommissionDTO> FindCommissions(Guid bankersChequeBookId, ServiceHeader serviceHeader)
        {
            if (bankersChequeBookId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var specificationBankersChequeCommissions = BankersChequeCommissionSpecifications.BankersChequeCommissionWithBankersChequeBookId(bankersChequeBookId);

                    var fetchedBankersChequeCommissions = _bankersChequeCommissionRepository.AllMatching(specificationBankersChequeCommissions, serviceHeader);

                    if (fetchedBankersChequeCommissions != null)
                    {
                        return fetchedBankersChequeCommissions.ProjectedAsCollection<BankersChequeCommissionDTO>().Select(p => p.Commission).ToList();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Caches the FindCommissions result under a key built from the ApplicationDomainName and
        /// the book Id, so entries for different domain names stay separate. When the key is
        /// missing, the lambda is evaluated with the captured id and header.
        /// </summary>
        public List<CommissionDTO> FindCachedCommissions(Guid bankersChequeBookId, ServiceHeader serviceHeader)
        {
            return _appCache.GetOrAdd(String.Format("{0}_CommissionsByBankersChequeBook_{1}", serviceHeader.ApplicationDomainName, bankersChequeBookId),
                                      () => FindCommissions(bankersChequeBookId, serviceHeader));
        }

        /// <summary>
        /// Replaces the book's whole commission set: existing link rows are removed, one row is
        /// added per entry, and both steps commit in one SaveChanges. An empty list removes all
        /// links. A null list returns false without opening a scope, and an unknown book returns
        /// false.
        /// </summary>
        public bool UpdateCommissions(Guid bankersChequeBookId, List<CommissionDTO> commissions, ServiceHeader serviceHeader)
        {
            if (commissions != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var bankersChequeBook = _bankersChequeBookRepository.Get(bankersChequeBookId, serviceHeader);

                    if (bankersChequeBook != null)
                    {
                        // Remove existing commissions
                        var specificationBankersChequeCommissions = BankersChequeCommissionSpecifications.BankersChequeCommissionWithBankersChequeBookId(bankersChequeBookId);
                        // Loads the current links so they can be removed before the new set is
                        // added.
                        var fetchedBankersChequeCommissions = _bankersChequeCommissionRepository.AllMatching(specificationBankersChequeCommissions, serviceHeader);
                        if (fetchedBankersChequeCommissions != null)
                        {
                            fetchedBankersChequeCommissions.ForEach(x => _bankersChequeCommissionRepository.Remove(x, serviceHeader));
                        }

                        if (commissions.Any())
                        {
                            // Each entry adds a link row using only its Id, so repeating an Id in
                            // the list adds that link more than once.
                            foreach (var commission in commissions)
                            {
                                var bankersChequeCommission = BankersChequeCommissionFactory.CreateBankersChequeCommission(bankersChequeBook.Id, commission.Id);
                                _bankersChequeCommissionRepository.Add(bankersChequeCommission, serviceHeader);
                            }
                        }
                        return scope.SaveChanges(serviceHeader) >= 0;
                    }
                    return false; // Persistence error: Unable to find the entity sent to update
                }
            }
            return false; // Application error: Recieved null or invalid DTO from client
        }
        #endregion
    }
}
