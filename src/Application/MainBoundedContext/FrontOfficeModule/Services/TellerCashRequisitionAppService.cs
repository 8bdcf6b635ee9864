/*
 * Runs the life of a teller cash requisition: a request is created with a breakdown of notes and
 * coins, then authorized or rejected, then posted. Each write opens its own DbContext scope from
 * the factory. It loads or adds the TellerCashRequisition entity through the repository, sets the
 * status and audit fields, and commits with SaveChanges. Reads use read-only scopes and project
 * entities to TellerCashRequisitionDTO. Creation commits twice: once for the insert, then in a
 * second scope that assigns a per-teller voucher number and a document reference number. Status
 * goes from Requested to Authorized or Rejected, and only Authorized records can become Posted.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TellerCashRequisitionAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.FrontOfficeModule.Extensions;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// Maps DTO calls onto repository changes. Its fields are only the injected dependencies, so
    /// each method's work is confined to the scope it opens.
    /// </summary>
    public class TellerCashRequisitionAppService : ITellerCashRequisitionAppService
    {
        #region Private Fields

        /// <summary>
        /// Creates the unit-of-work scopes: writes use Create and commit with SaveChanges, while
        /// reads use CreateReadOnly.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<TellerCashRequisition> _tellerCashRequisitionRepository;
        /// <summary>
        /// Used only when a new requisition is numbered, where it is passed on to
        /// GenerateDocumentReferenceNumber.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        #endregion

        #region Public Constructor

        /// <summary>
        /// Every dependency is required; a null one throws ArgumentNullException naming that
        /// parameter, so an instance never exists with a dependency missing.
        /// </summary>
        public TellerCashRequisitionAppService(IDbContextScopeFactory dbContextScopeFactory,
                                      IRepository<TellerCashRequisition> tellerCashRequisitionRepository,
                                      IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {

            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (tellerCashRequisitionRepository == null)
            {
                throw new ArgumentNullException("tellerCashRequisitionRepository");
            }

            if (serviceBrokerConfigOptions == null)
            {
                throw new ArgumentNullException("serviceBrokerConfigOptions");
            }

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._tellerCashRequisitionRepository = tellerCashRequisitionRepository;
            this._serviceBrokerConfigOptions = serviceBrokerConfigOptions;

        }

        #endregion

        #region ITellerCashRequisitionAppService Members

        /// <summary>
        /// Returns null for a null DTO. Otherwise it returns the stored record read back as a DTO;
        /// if the save reports no rows, the DTO keeps its incoming Id and the read-back uses that.
        /// </summary>
        public TellerCashRequisitionDTO AddNewTellerCashRequisition(TellerCashRequisitionDTO tellerCashRequisitionDTO, ServiceHeader serviceHeader)
        {
            if (tellerCashRequisitionDTO != null)
            {
                using (var dbContextScope = this._dbContextScopeFactory.Create())
                {
                    // The eleven counts, from one thousand down to fifty cents, are passed by
                    // position, so their order here must match the Denomination constructor's
                    // parameter order.
                    var denomination = new Denomination
                       (
                           tellerCashRequisitionDTO.DenominationOneThousandValue,
                           tellerCashRequisitionDTO.DenominationFiveHundredValue,
                           tellerCashRequisitionDTO.DenominationTwoHundredValue,
                           tellerCashRequisitionDTO.DenominationOneHundredValue,
                           tellerCashRequisitionDTO.DenominationFiftyValue,
                           tellerCashRequisitionDTO.DenominationFourtyValue,
                           tellerCashRequisitionDTO.DenominationTwentyValue,
                           tellerCashRequisitionDTO.DenominationTenValue,
                           tellerCashRequisitionDTO.DenominationFiveValue,
                           tellerCashRequisitionDTO.DenominationOneValue,
                           tellerCashRequisitionDTO.DenominationFiftyCentValue
                       );

                    var tellerCashRequisition = TellerCashRequisitionFactory.CreateTellerCashRequisition(
                                                        tellerCashRequisitionDTO.BranchId,
                                                        tellerCashRequisitionDTO.TellerId,
                                                        tellerCashRequisitionDTO.TreasuryId,
                                                        tellerCashRequisitionDTO.PrimaryDescription,
                                                        tellerCashRequisitionDTO.SecondaryDescription,
                                                        tellerCashRequisitionDTO.Reference,
                                                        denomination);

                    // Whatever Status the DTO carried is not used; a new requisition always starts
                    // as Requested.
                    tellerCashRequisition.Status = (byte)TellerCashTransactionStatus.Requested;

                    this._tellerCashRequisitionRepository.Add(tellerCashRequisition, serviceHeader);

                    var result = dbContextScope.SaveChanges(serviceHeader);

                    // The generated Id is copied back only when at least one row was written; the
                    // read-back below looks the record up by this Id.
                    if (result > 0)
                    {
                        tellerCashRequisitionDTO.Id = tellerCashRequisition.Id;
                    }
                }

                // Runs after the write scope is disposed, in a fresh read-only scope, so the DTO
                // reflects the record as persisted rather than the in-memory entity.
                var newTellerCashRequisitionDTO = this.FindTellerCashRequisition(tellerCashRequisitionDTO.Id, serviceHeader);

                if (newTellerCashRequisitionDTO != null)
                {
                    // Numbering runs only after the insert has committed, and in its own scope.
                    // Its boolean result is not checked, so the returned DTO carries whatever
                    // VoucherNumber and DocumentReferenceNumber that call set on it.
                    this.UpdateTellerCashRequisitionDocumentReferenceNumber(newTellerCashRequisitionDTO, serviceHeader);
                }

                return newTellerCashRequisitionDTO;
            }
            return null;
        }

        /// <summary>
        /// The option arrives as an int and is acted on only if it names a
        /// TellerCashTransactionAuthOption member. The DTO supplies the Id, Variance and
        /// AuthorizationRemarks.
        /// </summary>
        public bool AuthorizeTellerCashRequisition(TellerCashRequisitionDTO tellerCashRequisitionDTO, int tellerCashTransactionAuthOption, ServiceHeader serviceHeader)
        {
            var result = false;
            if (tellerCashRequisitionDTO != null && Enum.IsDefined(typeof(TellerCashTransactionAuthOption), tellerCashTransactionAuthOption))
            {
                using (var dbContextScope = this._dbContextScopeFactory.Create())
                {
                    var tellerCashRequisition = this._tellerCashRequisitionRepository.Get(tellerCashRequisitionDTO.Id, serviceHeader);
                    if (tellerCashRequisition != null)
                    {
                        // Posted is final: returning here leaves the scope without calling
                        // SaveChanges, so nothing is written.
                        if (tellerCashRequisition.Status == (byte)TellerCashTransactionStatus.Posted)
                        {
                            return false;
                        }

                        // Only Posted is blocked, so a Rejected requisition can later be
                        // Authorized and an Authorized one Rejected.
                        switch ((TellerCashTransactionAuthOption)tellerCashTransactionAuthOption)
                        {
                            case TellerCashTransactionAuthOption.AuthorizeTellerCashRequisition:
                            tellerCashRequisition.Status = (byte)TellerCashTransactionStatus.Authorized;
                            break;
                            case TellerCashTransactionAuthOption.RejectTellerCashRequisition:
                            tellerCashRequisition.Status = (byte)TellerCashTransactionStatus.Rejected;
                            break;
                        }

                        tellerCashRequisition.Variance = tellerCashRequisitionDTO.Variance;
                        tellerCashRequisition.AuthorizationRemarks = tellerCashRequisitionDTO.AuthorizationRemarks;
                        // The authorizer comes from the caller's service header. The time is local
                        // server time from DateTime.Now, not UTC.
                        tellerCashRequisition.AuthorizedBy = serviceHeader.ApplicationUserName;
                        tellerCashRequisition.AuthorizedDate = DateTime.Now;

                        // Comparing with >= 0 means a save that changed nothing still counts as
                        // success. False comes only from a null DTO, an undefined option, a
                        // missing record or one already Posted.
                        result = dbContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies one option and one remark to a whole batch in a single scope, so every change is
        /// committed by one SaveChanges. Only a null list returns false; an empty list saves
        /// nothing and still returns true.
        /// </summary>
        public bool AuthorizeTellerCashRequisitions(List<TellerCashRequisitionDTO> tellerCashRequisitionDTOs, int tellerCashTransactionAuthOption, string authorizationRemarks, ServiceHeader serviceHeader)
        {
            if (tellerCashRequisitionDTOs == null)
            {
                return false;
            }

            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                foreach (var tellerCashRequisitionDTO in tellerCashRequisitionDTOs)
                {
                    // Entries with an empty Id, or whose record is not found or already Posted, are
                    // skipped without affecting the result.
                    if (tellerCashRequisitionDTO.Id != Guid.Empty)
                    {
                        var tellerCashRequisition = this._tellerCashRequisitionRepository.Get(tellerCashRequisitionDTO.Id, serviceHeader);
                        if (tellerCashRequisition != null && tellerCashRequisition.Status != (byte)TellerCashTransactionStatus.Posted)
                        {
                            switch ((TellerCashTransactionAuthOption)tellerCashTransactionAuthOption)
                            {
                                case TellerCashTransactionAuthOption.AuthorizeTellerCashRequisition:
                                tellerCashRequisition.Status = (byte)TellerCashTransactionStatus.Authorized;
                                break;
                                case TellerCashTransactionAuthOption.RejectTellerCashRequisition:
                                tellerCashRequisition.Status = (byte)TellerCashTransactionStatus.Rejected;
                                break;
                            }

                            // Variance is taken from each entry, while the remarks, user and time
                            // are shared by the whole batch.
                            tellerCashRequisition.Variance = tellerCashRequisitionDTO.Variance;
                            tellerCashRequisition.AuthorizationRemarks = authorizationRemarks;
                            tellerCashRequisition.AuthorizedBy = serviceHeader.ApplicationUserName;
                            tellerCashRequisition.AuthorizedDate = DateTime.Now;
                        }
                    }
                }

                // One commit covers every changed entry. Because the test is >= 0, a batch in
                // which every entry was skipped still returns true.
                var result = dbContextScope.SaveChanges(serviceHeader) >= 0;

                return result;
            }
        }


        /// <summary>
        /// Moves an Authorized requisition to Posted and records who posted it, when, and the DTO's
        /// Variance.
        /// </summary>
        public bool PostTellerCashRequisition(TellerCashRequisitionDTO tellerCashRequisitionDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            // The DTO's own Status must already be Authorized, so callers must pass the DTO as it
            // was read after authorization. The stored status is checked again below.
            if (tellerCashRequisitionDTO != null && tellerCashRequisitionDTO.Status == (byte)TellerCashTransactionStatus.Authorized)
            {
                using (var dbContextScope = this._dbContextScopeFactory.Create())
                {
                    var tellerCashRequisition = this._tellerCashRequisitionRepository.Get(tellerCashRequisitionDTO.Id, serviceHeader);
                    if (tellerCashRequisition != null)
                    {
                        // Guards against a stale DTO: if the stored record is no longer Authorized
                        // (for example Rejected or already Posted), the method returns false
                        // without saving.
                        if (tellerCashRequisition.Status != (byte)TellerCashTransactionStatus.Authorized)
                        {
                            return false;
                        }

                        // Variance is overwritten again at posting, so the value recorded at
                        // authorization does not survive if the DTO carries a different one.
                        tellerCashRequisition.Status = (byte)TellerCashTransactionStatus.Posted;
                        tellerCashRequisition.Variance = tellerCashRequisitionDTO.Variance;
                        tellerCashRequisition.PostedBy = serviceHeader.ApplicationUserName;
                        tellerCashRequisition.PostedDate = DateTime.Now;
                    }

                    result = dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Loads every requisition without filtering or paging. It returns null, not an empty list,
        /// when there are none.
        /// </summary>
        public List<TellerCashRequisitionDTO> FindTellerCashRequisitions(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var tellerCashRequisitions = this._tellerCashRequisitionRepository.GetAll(serviceHeader);

                // Checking Any means an empty result is reported as null, the same as a null
                // result from the repository.
                if (tellerCashRequisitions != null && tellerCashRequisitions.Any())
                {
                    return tellerCashRequisitions.ProjectedAsCollection<TellerCashRequisitionDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Pages requisitions across all branches by date range, status and free text, ordered by
        /// SequentialId. pageIndex and pageSize go straight to the repository, and ItemsCount is
        /// copied unchanged from its result.
        /// </summary>
        public PageCollectionInfo<TellerCashRequisitionDTO> FindTellerCashRequisitions(DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // status and text are passed to the specification unmodified; how each one is
                // matched is decided there.
                var filterSpecifications = TellerCashRequisitionSpecifications.TellerCashRequisitionWithDateRangeAndFullText(startDate, endDate, status, text);

                var orderBy = new List<string>()
                {
                     "SequentialId"
                };

                var pagedCollection = _tellerCashRequisitionRepository.AllMatchingPaged(filterSpecifications, pageIndex, pageSize, orderBy,
                    true, serviceHeader);

                if (pagedCollection != null)
                {
                    // Only the current page is projected to DTOs; the count comes separately from
                    // the paged result.
                    var filteredItems = pagedCollection.PageCollection.ProjectedAsCollection<TellerCashRequisitionDTO>();
                    var count = pagedCollection.ItemsCount;

                    return new PageCollectionInfo<TellerCashRequisitionDTO>()
                            {
                                PageCollection = filteredItems,
                                ItemsCount = count,
                            };
                }
                return null;
            }
        }

        /// <summary>
        /// The same query limited to a set of branches. A null or empty list returns null without
        /// touching the database; it does not mean all branches.
        /// </summary>
        public PageCollectionInfo<TellerCashRequisitionDTO> FindTellerCashRequisitions(List<Guid> branchIds, DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            if (branchIds != null && branchIds.Any())
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    // The branch list is converted to an array for the specification overload that
                    // accepts branch Ids.
                    var filterSpecifications = TellerCashRequisitionSpecifications.TellerCashRequisitionWithDateRangeAndFullText(startDate, endDate, status, text, branchIds.ExtendedToArray());

                    var orderBy = new List<string>()
                    {
                         "SequentialId"
                    };

                    var pagedCollection = _tellerCashRequisitionRepository.AllMatchingPaged(filterSpecifications, pageIndex, pageSize, orderBy,
                        true, serviceHeader);

                    if (pagedCollection != null)
                    {
                        var filteredItems = pagedCollection.PageCollection.ProjectedAsCollection<TellerCashRequisitionDTO>();
                        var count = pagedCollection.ItemsCount;

                        return new PageCollectionInfo<TellerCashRequisitionDTO>()
                        {
                            PageCollection = filteredItems,
                            ItemsCount = count,
                        };
                    }
                    return null;
                }
            }
            return null;
        }
        /// <summary>
        /// Single-branch variant with its own specification. It returns through one variable, which
        /// stays null when the repository returns no page.
        /// </summary>
        public PageCollectionInfo<TellerCashRequisitionDTO> FindTellerCashRequisitions(Guid branchId, DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<TellerCashRequisitionDTO> pageCollectionInfo = null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var filterSpecifications = TellerCashRequisitionSpecifications.TellerCashRequisitionWithBranchIdAndDateRangeAndFullText(branchId, startDate, endDate, status, text);

                var orderBy = new List<string>()
                {
                     "SequentialId"
                };

                var pagedCollection = _tellerCashRequisitionRepository.AllMatchingPaged(filterSpecifications, pageIndex, pageSize, orderBy,
                    true, serviceHeader);

                if (pagedCollection != null)
                {
                    var filteredItems = pagedCollection.PageCollection.ProjectedAsCollection<TellerCashRequisitionDTO>();
                    var count = pagedCollection.ItemsCount;

                    pageCollectionInfo = new PageCollectionInfo<TellerCashRequisitionDTO>()
                    {
                        PageCollection = filteredItems,
                        ItemsCount = count,
                    };
                }
            }

            return pageCollectionInfo;
        }

        /// <summary>
        /// A Guid.Empty Id returns null without opening a scope, and so does an Id that matches no
        /// record.
        /// </summary>
        public TellerCashRequisitionDTO FindTellerCashRequisition(Guid tellerCashRequisitionId, ServiceHeader serviceHeader)
        {
            if (tellerCashRequisitionId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var tellerCashRequisition = this._tellerCashRequisitionRepository.Get(tellerCashRequisitionId, serviceHeader);
                    if (tellerCashRequisition != null)
                    {
                        return tellerCashRequisition.ProjectedAs<TellerCashRequisitionDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Assigns the teller's next voucher number, builds the document reference, and writes both
        /// to the stored record. Returns true only when SaveChanges reports at least one row;
        /// unlike the status methods, this one tests &gt; 0.
        /// </summary>
        private bool UpdateTellerCashRequisitionDocumentReferenceNumber(TellerCashRequisitionDTO tellerCashRequisitionDTO, ServiceHeader serviceHeader)
       {
           var result = false;

           if (tellerCashRequisitionDTO != null)
           {
               using (var dbContextScope = _dbContextScopeFactory.Create())
               {
                   // The next number is the highest VoucherNumber already stored for this teller
                   // plus one; ISNULL makes it 1 when the teller has none. Example: a teller with
                   // vouchers 1 to 7 gets 8. The table name is built from the configured prefix
                   // and the pluralized entity name, while TellerId is passed as a SQL parameter.
                   // The int result is cast to short.
                   tellerCashRequisitionDTO.VoucherNumber = (short)_tellerCashRequisitionRepository.DatabaseSqlQuery<int>(
                            string.Format(@"SELECT ISNULL(MAX(VoucherNumber),0) + 1 AS Expr1 
                          FROM {0}{1} 
                          WHERE (TellerId = @TellerId)", DefaultSettings.Instance.TablePrefix, _tellerCashRequisitionRepository.Pluralize()),
                            serviceHeader,
                            new System.Data.SqlClient.SqlParameter("TellerId", tellerCashRequisitionDTO.TellerId)).FirstOrDefault();

                   // Runs after the voucher number is set, so the DTO it works on already carries
                   // the new number.
                   tellerCashRequisitionDTO.GenerateDocumentReferenceNumber(this._serviceBrokerConfigOptions, serviceHeader);

                   // The entity is loaded in this write scope, so the two values copied onto it
                   // are tracked and saved by the SaveChanges below.
                   var tellerCashRequisition = this._tellerCashRequisitionRepository.Get(tellerCashRequisitionDTO.Id, serviceHeader);
                   if (tellerCashRequisition != null)
                   {
                       tellerCashRequisition.VoucherNumber = tellerCashRequisitionDTO.VoucherNumber;
                       tellerCashRequisition.DocumentReferenceNumber = tellerCashRequisitionDTO.DocumentReferenceNumber;
                   }

                   // If the record is not found, nothing is changed, the save reports zero rows
                   // and the result is false, although the DTO still holds the new numbers.
                   result = dbContextScope.SaveChanges(serviceHeader) > 0;
               }
           }

           return result;
       }

       #endregion
    }
}
