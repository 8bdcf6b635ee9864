/*
 * Manages refund notifications through a status workflow. A notification is created as New or
 * Settled, approved or rejected while New or Rejected, audited while Approved, marked Settled from
 * Audited by a refund batch entry, and reset from Settled back to Audited. Invalidation applies
 * whatever the current status. Each write opens a context scope from the factory, loads or adds
 * the entity through the repository, changes it and saves through that scope. Each read opens a
 * read-only scope and projects entities into DTOs. Creation first runs a private customer lookup
 * and refuses a new notification while a matching one sits in a blocking status.
 */
namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    #region Using Directives

    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BackOfficeModule;
    using Application.MainBoundedContext.DTO.Extensions;
    using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundNotificationAgg;
    using Domain.Seedwork;
    using Domain.Seedwork.Specification;
    using Infrastructure.Crosscutting.Framework.Extensions;
    using Infrastructure.Crosscutting.Framework.Utils;
    using Valrezo.EntityFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// Stateless apart from its two injected dependencies, so each call builds its own scope and no
    /// entity is shared between calls.
    /// </summary>
    public class RefundNotificationAppService : IRefundNotificationAppService
    {
        #region Private Fields

        /// <summary>
        /// Source of a writable scope for each command method and a read-only scope for each query
        /// method.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Fully qualified because the type is named after the aggregate namespace; every load, add
        /// and query goes through this repository.
        /// </summary>
        private readonly IRepository<Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundNotificationAgg.RefundNotification> _refundNotificationRepository;

        #endregion

        /// <summary>
        /// Rejects null dependencies up front, so later methods use both fields without null
        /// checks.
        /// </summary>
        public RefundNotificationAppService(IDbContextScopeFactory dbContextScopeFactory,
                                    IRepository<Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundNotificationAgg.RefundNotification> refundNotificationRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (refundNotificationRepository == null)
                throw new ArgumentNullException("refundNotificationRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _refundNotificationRepository = refundNotificationRepository;
        }

        #region IRefundNotificationAppService Members

        /// <summary>
        /// Returns the saved entity projected as a DTO, or the caller's DTO unchanged when the
        /// input is null or the save result is negative. It throws instead when the customer
        /// already has a notification in a blocking status. The integer option picks the starting
        /// status. Any value other than RegisterNew or RegisterCompleted matches no case, so Status
        /// keeps whatever the factory assigned.
        /// </summary>
        public RefundNotificationDTO AddNewRefundNotification(RefundNotificationDTO refundNotificationDTO, int refundNotificationRegistrationOption, ServiceHeader serviceHeader)
        {
            // A null DTO skips the duplicate check and the insert, so the method returns null.
            if (refundNotificationDTO != null)
            {
                //Check if a refund notification with the specified customerId exists
                List<RefundNotificationDTO> refundNotificationDTOs = FindRefundNotificationsByCustomerId(refundNotificationDTO.CustomerId, refundNotificationDTO.DebitCustomerAccountId, refundNotificationDTO.CreditCustomerAccountId, serviceHeader);
                // The helper returns null both for an empty customer id and for no matches, never
                // an empty list, so null here means nothing blocks creation.
                if (refundNotificationDTOs != null)
                {
                    // Only statuses outside this list, such as Invalidated, let a new notification
                    // through. The message joins the status descriptions of every match, including
                    // non-blocking ones. For example, two matches, one Invalidated and one
                    // Approved, throw with both descriptions joined by a comma.
                    if (refundNotificationDTOs.Any(x => x.Status.In((int)RefundNotificationStatus.New, (int)RefundNotificationStatus.Approved, (int)RefundNotificationStatus.Audited, (int)RefundNotificationStatus.Settled, (int)RefundNotificationStatus.Rejected)))
                        throw new InvalidOperationException("Sorry, but a refund notification for the selected customer is currently undergoing processing with status '" + string.Join(",", refundNotificationDTOs.Select(x => x.StatusDescription)) + "'!");
                }
                // The duplicate check runs in its own read-only scope, which has already been
                // disposed before this writable scope is created.
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    RefundNotification refundNotification = RefundNotificationFactory.CreateRefundNotification(refundNotificationDTO.BranchId,
                                                                                                   refundNotificationDTO.RefundTypeId,
                                                                                                   refundNotificationDTO.CustomerId,
                                                                                                   refundNotificationDTO.DebitCustomerAccountId,
                                                                                                   refundNotificationDTO.CreditCustomerAccountId,
                                                                                                   refundNotificationDTO.Principal,
                                                                                                   refundNotificationDTO.Interest,
                                                                                                   refundNotificationDTO.Remarks);
                    // The integer is cast without an Enum.IsDefined check, unlike the approval and
                    // audit methods.
                    switch ((RefundNotificationRegistrationOption)refundNotificationRegistrationOption)
                    {
                        case RefundNotificationRegistrationOption.RegisterNew:
                            refundNotification.Status = (byte)RefundNotificationStatus.New;
                            break;

                        case RefundNotificationRegistrationOption.RegisterCompleted:
                            refundNotification.Status = (byte)RefundNotificationStatus.Settled;
                            break;
                    }
                    // Add only stages the entity in the scope; nothing is persisted until
                    // SaveChanges on the next line.
                    _refundNotificationRepository.Add(refundNotification, serviceHeader);
                    // Any non-negative save count counts as success, and the returned DTO then
                    // comes from the entity, carrying the status set above.
                    if (dbContextScope.SaveChanges(serviceHeader) >= 0)
                        refundNotificationDTO = refundNotification.ProjectedAs<RefundNotificationDTO>();
                }
            }
            return refundNotificationDTO;
        }

        /// <summary>
        /// Returns false when the DTO is null, the option is not a defined
        /// RefundNotificationApprovalOption value, the entity is not found, or its status is
        /// neither New nor Rejected. Otherwise it applies the decision, stamps approver name and
        /// local time from the service header, and reports the save.
        /// </summary>
        public bool ApproveRefundNotification(RefundNotificationDTO refundNotificationDTO, int refundNotificationApprovalOption, ServiceHeader serviceHeader)
        {
            bool saveSuccessful = false;
            // Enum.IsDefined turns an undefined integer, for example 99, into a false result
            // before any scope is opened or entity loaded.
            if (refundNotificationDTO != null && Enum.IsDefined(typeof(RefundNotificationApprovalOption), refundNotificationApprovalOption))
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    // Only the Id is read from the DTO to find the entity. Apart from
                    // ApprovalRemarks below, its other fields are ignored.
                    var refundNotification = _refundNotificationRepository.Get(refundNotificationDTO.Id, serviceHeader);
                    if (refundNotification != null)
                    {
                        // Rejected is accepted as well as New, so a rejected notification can be
                        // decided again. This includes one rejected at audit, which lets it
                        // re-enter the approval step.
                        if (refundNotification.Status == (byte)RefundNotificationStatus.New || refundNotification.Status == (byte)RefundNotificationStatus.Rejected)
                        {
                            switch ((RefundNotificationApprovalOption)refundNotificationApprovalOption)
                            {
                                case RefundNotificationApprovalOption.Approval:
                                    refundNotification.Status = (byte)RefundNotificationStatus.Approved;
                                    break;

                                case RefundNotificationApprovalOption.Rejection:
                                    refundNotification.Status = (byte)RefundNotificationStatus.Rejected;
                                    break;
                            }
                            // Remarks, user and date are overwritten on each decision, so a
                            // re-approval replaces the earlier approver's details.
                            refundNotification.ApprovalRemarks = refundNotificationDTO.ApprovalRemarks;
                            refundNotification.ApprovedBy = serviceHeader.ApplicationUserName;
                            refundNotification.ApprovedDate = DateTime.Now;
                            // A save returning zero still counts as success because the test is
                            // greater than or equal to zero.
                            saveSuccessful = dbContextScope.SaveChanges(serviceHeader) >= 0;
                        }
                    }
                }
            }
            return saveSuccessful;
        }

        /// <summary>
        /// Mirrors the approval method for the audit step, but only an Approved notification
        /// qualifies. The Settled option moves it to Audited, which MarkRefundNotificationSettled
        /// later requires. Rejection moves it to Rejected, which ApproveRefundNotification accepts
        /// again.
        /// </summary>
        public bool AuditRefundNotification(RefundNotificationDTO refundNotificationDTO, int refundNotificationAuditOption, ServiceHeader serviceHeader)
        {
            bool saveSuccessful = false;
            // An undefined audit option integer returns false without touching the repository.
            if (refundNotificationDTO != null && Enum.IsDefined(typeof(RefundNotificationAuditOption), refundNotificationAuditOption))
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    var refundNotification = _refundNotificationRepository.Get(refundNotificationDTO.Id, serviceHeader);
                    // Any status other than Approved, including Audited itself, makes the call a
                    // no-op that returns false.
                    if (refundNotification != null && refundNotification.Status == (byte)RefundNotificationStatus.Approved)
                    {
                        switch ((RefundNotificationAuditOption)refundNotificationAuditOption)
                        {
                            case RefundNotificationAuditOption.Settled:
                                refundNotification.Status = (byte)RefundNotificationStatus.Audited;
                                break;

                            case RefundNotificationAuditOption.Rejection:
                                refundNotification.Status = (byte)RefundNotificationStatus.Rejected;
                                break;
                        }
                        // Audit remarks come from the DTO, while the auditor's name comes from the
                        // service header, not from the DTO.
                        refundNotification.AuditRemarks = refundNotificationDTO.AuditRemarks;
                        refundNotification.AuditedBy = serviceHeader.ApplicationUserName;
                        refundNotification.AuditedDate = DateTime.Now;
                        saveSuccessful = dbContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                }
            }
            return saveSuccessful;
        }

        /// <summary>
        /// Has no status guard: any existing notification, Settled included, becomes Invalidated.
        /// Invalidated is absent from the blocking list in AddNewRefundNotification, so afterwards
        /// a new notification can be created for the same customer.
        /// </summary>
        public bool InvalidateRefundNotification(RefundNotificationDTO refundNotificationDTO, ServiceHeader serviceHeader)
        {
            bool saveSuccessful = false;
            if (refundNotificationDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    var refundNotification = _refundNotificationRepository.Get(refundNotificationDTO.Id, serviceHeader);
                    if (refundNotification != null)
                    {
                        // Only the status and invalidation fields change. Approval, audit and
                        // settlement details already recorded stay on the entity.
                        refundNotification.Status = (byte)RefundNotificationStatus.Invalidated;
                        refundNotification.InvalidationRemarks = refundNotificationDTO.InvalidationRemarks;
                        refundNotification.InvalidatedBy = serviceHeader.ApplicationUserName;
                        refundNotification.InvalidatedDate = DateTime.Now;
                        saveSuccessful = dbContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                }
            }
            return saveSuccessful;
        }

        /// <summary>
        /// Returns every notification matching the default specification, or null rather than an
        /// empty list when there are none.
        /// </summary>
        public List<RefundNotificationDTO> FindRefundNotifications(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RefundNotificationSpecifications.DefaultSpec();
                var refundNotifications = _refundNotificationRepository.AllMatching(spec, serviceHeader);
                // Any() is called before projecting so that an empty result maps to null, matching
                // the other lookups here.
                if (refundNotifications != null && refundNotifications.Any())
                    return refundNotifications.ProjectedAsCollection<RefundNotificationDTO>();

                return null;
            }
        }

        /// <summary>
        /// Pages the default specification ordered by SequentialId. The result is null when the
        /// repository gives back no page info.
        /// </summary>
        public PageCollectionInfo<RefundNotificationDTO> FindRefundNotifications(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RefundNotificationSpecifications.DefaultSpec();
                // Each paged query orders by SequentialId, so page boundaries stay stable between
                // calls over the same data.
                var orderBy = new List<string> { "SequentialId" };
                var refundNotificationInfo = _refundNotificationRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);
                if (refundNotificationInfo != null)
                {
                    // Only the page's entities are projected; ItemsCount is copied as the
                    // repository reported it, so callers can compute page counts.
                    var refundNotificationDTOs = refundNotificationInfo.PageCollection.ProjectedAsCollection<RefundNotificationDTO>();
                    int itemsCount = refundNotificationInfo.ItemsCount;
                    return new PageCollectionInfo<RefundNotificationDTO>
                    {
                        PageCollection = refundNotificationDTOs,
                        ItemsCount = itemsCount,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Same paging shape as the default overload, but filtered by date range, free text and
        /// customer filter through the full-text specification.
        /// </summary>
        public PageCollectionInfo<RefundNotificationDTO> FindRefundNotifications(DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
           
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RefundNotificationSpecifications.RefundNotificationFullText(startDate, endDate, text, customerFilter);
                var orderBy = new List<string> { "SequentialId" };
                var refundNotificationInfo = _refundNotificationRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);
                if (refundNotificationInfo != null)
                {
                    var refundNotificationDTOs = refundNotificationInfo.PageCollection.ProjectedAsCollection<RefundNotificationDTO>();
                    int itemsCount = refundNotificationInfo.ItemsCount;
                    return new PageCollectionInfo<RefundNotificationDTO>
                    {
                        PageCollection = refundNotificationDTOs,
                        ItemsCount = itemsCount,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Adds a status filter and the includeBatchStatus flag to the date and text criteria, with
        /// the same ordering and null-on-missing result.
        /// </summary>
        public PageCollectionInfo<RefundNotificationDTO> FindRefundNotifications(DateTime startDate, DateTime endDate, int status, string text, int customerFilter, int pageIndex, int pageSize, bool includeBatchStatus, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RefundNotificationSpecifications.RefundNotificationWithStatusAndFullText(startDate, endDate, status, text, customerFilter, includeBatchStatus);
                var orderBy = new List<string> { "SequentialId" };
                var refundNotificationInfo = _refundNotificationRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);
                if (refundNotificationInfo != null)
                {
                    var refundNotificationDTOs = refundNotificationInfo.PageCollection.ProjectedAsCollection<RefundNotificationDTO>();
                    int itemsCount = refundNotificationInfo.ItemsCount;
                    return new PageCollectionInfo<RefundNotificationDTO>
                    {
                        PageCollection = refundNotificationDTOs,
                        ItemsCount = itemsCount,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Identical to the status overload except the specification is also restricted to a single
        /// branch id.
        /// </summary>
        public PageCollectionInfo<RefundNotificationDTO> FindRefundNotifications(Guid branchId, DateTime startDate, DateTime endDate, int status, string text, int customerFilter, int pageIndex, int pageSize, bool includeBatchStatus, ServiceHeader serviceHeader)
        {           
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RefundNotificationSpecifications.RefundNotificationWithStatusAndFullText(branchId, startDate, endDate, status, text, customerFilter, includeBatchStatus);
                var orderBy = new List<string> { "SequentialId" };
                var refundNotificationInfo = _refundNotificationRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);
                if (refundNotificationInfo != null)
                {
                    var refundNotificationDTOs = refundNotificationInfo.PageCollection.ProjectedAsCollection<RefundNotificationDTO>();
                    int itemsCount = refundNotificationInfo.ItemsCount;
                    return new PageCollectionInfo<RefundNotificationDTO>
                    {
                        PageCollection = refundNotificationDTOs,
                        ItemsCount = itemsCount,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Filters across several branches. A null or empty branch list returns null without
        /// opening a scope or querying.
        /// </summary>
        public PageCollectionInfo<RefundNotificationDTO> FindRefundNotificationsByStatus(List<Guid> branchIds, int status, DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, bool includeBatchStatus, ServiceHeader serviceHeader)
        {
            if (branchIds != null && branchIds.Any())
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    // The branch list is converted to an array before being passed, because the
                    // specification takes the ids in that form.
                    var spec = RefundNotificationSpecifications.RefundNotificationWithStatusAndFullTextAndBranches(startDate, endDate, status, text, customerFilter, includeBatchStatus, branchIds.ExtendedToArray());
                    var orderBy = new List<string> { "SequentialId" };
                    var refundNotificationInfo = _refundNotificationRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);
                    if (refundNotificationInfo != null)
                    {
                        var refundNotificationDTOs = refundNotificationInfo.PageCollection.ProjectedAsCollection<RefundNotificationDTO>();
                        int itemsCount = refundNotificationInfo.ItemsCount;
                        return new PageCollectionInfo<RefundNotificationDTO>
                        {
                            PageCollection = refundNotificationDTOs,
                            ItemsCount = itemsCount,
                        };
                    }
                    // Inside the branch check, null means the repository gave back no page info;
                    // the outer null means no branches were supplied.
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up one notification by id and projects it, returning null for Guid.Empty or an
        /// unknown id.
        /// </summary>
        public RefundNotificationDTO FindRefundNotification(Guid refundNotificationId, ServiceHeader serviceHeader)
        {
            // Guid.Empty short-circuits to null so no read-only scope is opened for an id that
            // cannot match.
            if (refundNotificationId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var refundNotification = _refundNotificationRepository.Get(refundNotificationId, serviceHeader);
                    if (refundNotification != null)
                        return refundNotification.ProjectedAs<RefundNotificationDTO>();

                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves a notification from Audited to Settled when a refund batch entry for it is
        /// processed. It returns false for a null entry, an entry type other than 0, a missing
        /// notification id, an unknown notification or any status other than Audited.
        /// </summary>
        public bool MarkRefundNotificationSettled(RefundBatchEntryDTO refundBatchEntryDTO, ServiceHeader serviceHeader)
        {
            bool updateSuccessful = false;
            if (refundBatchEntryDTO == null) return updateSuccessful;
            // In with a single argument accepts only entry type 0; every other entry type leaves
            // the notification untouched.
            if (refundBatchEntryDTO.EntryType.In(0))
            {
                // Batch entries may carry no notification id, and such entries are skipped with a
                // false result.
                if (refundBatchEntryDTO.RefundNotificationId.HasValue)
                {
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        var refundNotification = _refundNotificationRepository.Get(refundBatchEntryDTO.RefundNotificationId.Value, serviceHeader);
                        if (refundNotification != null)
                        {
                            // Returning inside the using block still disposes the scope, and
                            // nothing has been changed yet, so no partial update is saved.
                            if (refundNotification.Status != (byte)RefundNotificationStatus.Audited)
                                return updateSuccessful;

                            refundNotification.Status = (byte)RefundNotificationStatus.Settled;
                            // The batch reference is kept as the settlement remark, linking the
                            // notification to the batch that settled it.
                            refundNotification.SettlementRemarks = refundBatchEntryDTO.RefundBatchReference;
                            refundNotification.SettledBy = serviceHeader.ApplicationUserName;
                            // SettledDate is nullable, hence the explicit wrap.
                            // ResetRefundNotificationSettlement sets it back to null.
                            refundNotification.SettledDate = new DateTime?(DateTime.Now);
                            updateSuccessful = dbContextScope.SaveChanges(serviceHeader) >= 0;
                        }
                    }
                }
            }
            return updateSuccessful;
        }

        /// <summary>
        /// Reverses settlement: a Settled notification goes back to Audited with its settlement
        /// remark, user and date cleared. It then qualifies again for
        /// MarkRefundNotificationSettled.
        /// </summary>
        public bool ResetRefundNotificationSettlement(Guid refundNotificationId, ServiceHeader serviceHeader)
        {
            bool updateSuccessful = false;
            // There is no Guid.Empty guard here, so an empty id still opens a writable scope and
            // queries the repository.
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var refundNotification = _refundNotificationRepository.Get(refundNotificationId, serviceHeader);
                if (refundNotification != null)
                {
                    // Any status other than Settled returns false before any field is cleared.
                    if (refundNotification.Status != (byte)RefundNotificationStatus.Settled)
                        return updateSuccessful;

                    refundNotification.Status = (byte)RefundNotificationStatus.Audited;
                    refundNotification.SettlementRemarks = null;
                    refundNotification.SettledBy = null;
                    refundNotification.SettledDate = null;
                    // Unlike the other writes, success here needs a positive save count, so a save
                    // reporting zero changed rows returns false.
                    updateSuccessful = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
            }
            return updateSuccessful;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Supplies the duplicate check for AddNewRefundNotification. It matches on customer id
        /// together with both account ids, and returns null for an empty customer id or when
        /// nothing matches.
        /// </summary>
        private List<RefundNotificationDTO> FindRefundNotificationsByCustomerId(Guid customerId, Guid debitCustomerAccountId, Guid creditCustomerAccountId, ServiceHeader serviceHeader)
        {
            // Only the customer id is checked for Guid.Empty; empty account ids are passed to the
            // specification as they are.
            if (customerId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    // The specification is built from all three ids, so notifications for the same
                    // customer on other accounts are not returned by this query.
                    var spec = RefundNotificationSpecifications.RefundNotificationWithCustomerId(customerId, debitCustomerAccountId, creditCustomerAccountId);
                    var refundNotifications = _refundNotificationRepository.AllMatching(spec, serviceHeader);
                    if (refundNotifications != null && refundNotifications.Any())
                        return refundNotifications.ProjectedAsCollection<RefundNotificationDTO>();

                    return null;
                }
            }
            return null;
        }

        #endregion
    }
}
