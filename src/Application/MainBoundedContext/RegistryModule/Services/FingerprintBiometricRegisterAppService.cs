using System;

using Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintBiometricRegisterAgg;
using Domain.Seedwork;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Logging;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using Domain.Seedwork.Specification;
using Application.MainBoundedContext.DTO;
using Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintSpecimenAgg;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintAcquisitionHistoryAgg;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    /// <summary>
    /// Provides a way to interact with FingerprintBiometricRegister, FingerprintSpecimen and FingerprintAcquisitionHistory objects. It's also the façade and 
    /// starting point of the Application layer to the backend.
    /// </summary>
    public class FingerprintBiometricRegisterAppService : IFingerprintBiometricRegisterAppService
    {
        #region Private Fields
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<FingerprintBiometricRegister> _fingerprintBiometricRegisterRepository;
        private readonly IRepository<FingerprintSpecimen> _fingerprintSpecimenRepository;
        private readonly IRepository<FingerprintAcquisitionHistory> _fingerprintAcquisitionHistoryRepository;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of FingerprintBiometricRegisterAppService.
        /// </summary>
        public FingerprintBiometricRegisterAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<FingerprintBiometricRegister> fingerprintBiometricRegisterRepository, IRepository<FingerprintSpecimen> fingerprintSpecimenRepository, IRepository<FingerprintAcquisitionHistory> fingerprintAcquisitionHistoryRepository)
        {
            // Every dependency is checked here, so a missing one fails at construction rather than
            // on the first service call.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (fingerprintBiometricRegisterRepository == null) throw new ArgumentNullException("fingerprintBiometricRegisterRepository");
            if (fingerprintSpecimenRepository == null) throw new ArgumentNullException("fingerprintSpecimenRepository");
            if (fingerprintAcquisitionHistoryRepository == null) throw new ArgumentNullException("fingerprintAcquisitionHistoryRepository");

            
            this._dbContextScopeFactory = dbContextScopeFactory;
            this._fingerprintBiometricRegisterRepository = fingerprintBiometricRegisterRepository;
            this._fingerprintSpecimenRepository = fingerprintSpecimenRepository;
            this._fingerprintAcquisitionHistoryRepository = fingerprintAcquisitionHistoryRepository;

        }
        #endregion

        #region FingerprintBiometricRegister CRUD Methods
        /// <summary>
        /// Adds a new fingerprint biometric register and automatically adds the ten fingerprints specimen (template) associated with it.
        /// Notice that this method will always create both objects or none of them.
        /// </summary>
        /// <param name="fingerprintBiometricRegisterDTO">FingerprintBiometricRegisterDTO object that holds information about the fingerprint biometric register which will be created.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>The instance of the FingerprintBiometricRegisterDTO object just added. In case it has not been created, it returns null.</returns>
        public FingerprintBiometricRegisterDTO AddNewFingerprintBiometricRegister(FingerprintBiometricRegisterDTO fingerprintBiometricRegisterDTO, ServiceHeader serviceHeader)
        {
            // A null DTO makes this method return null instead of throwing, so callers must treat
            // null as "nothing created" as well as a possible failure.
            if (fingerprintBiometricRegisterDTO != null)
            {
                //Rule: A customer can only have one fingerprint biometric register.
                List<FingerprintBiometricRegisterDTO> fingerprintBiometricRegisterDTOListForCustomerId = this.FindFingerprintBiometricRegistersByCustomerId(fingerprintBiometricRegisterDTO.CustomerId, serviceHeader);
                // The one-register-per-customer check runs before the write scope is opened, so
                // nothing has been added to the context when it throws. The lookup returns null
                // both when nothing is found and when CustomerId is Guid.Empty, so an empty
                // customer id always passes this check.
                if (fingerprintBiometricRegisterDTOListForCustomerId != null && fingerprintBiometricRegisterDTOListForCustomerId.Any())
                {
                    // Throwing, rather than returning null, lets callers tell a duplicate customer
                    // apart from a null DTO.
                    throw new InvalidOperationException(string.Format("Sorry, but a fingerprint biometric register for the selected customer already exists!"));
                }

                //The call to the IDbContextScopeFactory.Create() method is what creates the DbContext.
                using (var dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
                {
                    // The parent is built first because every specimen created below needs its Id
                    // as parentId.
                    FingerprintBiometricRegister fingerprintBiometricRegister = FingerprintBiometricRegisterFactory.CreateFingerprintBiometricRegister(
                        customerId: fingerprintBiometricRegisterDTO.CustomerId, preferredFingerDigit: fingerprintBiometricRegisterDTO.PreferredFingerDigit, remarks: fingerprintBiometricRegisterDTO.Remarks);

                    // The lock state is set explicitly in both branches, so the DTO's IsLocked
                    // value decides the result whatever state the factory leaves the entity in.
                    if (fingerprintBiometricRegisterDTO.IsLocked)
                    {
                        fingerprintBiometricRegister.Lock();
                    }
                    else
                    {
                        fingerprintBiometricRegister.UnLock();
                    }

                    //Parent Entity
                    _fingerprintBiometricRegisterRepository.Add(fingerprintBiometricRegister, serviceHeader);

                    //Child Entities
                    var fingerDigitValues = (Tuple<int[], string[]>)Application.MainBoundedContext.Services.EnumValueDescriptionCache.GetValues(typeof(Infrastructure.Crosscutting.Framework.Utils.FingerDigit));
                    // One empty specimen is created for each value of the FingerDigit enum, so the
                    // number of child rows follows the enum. Adding or removing a member changes
                    // how many specimens every new register gets.
                    foreach (var fingerDigitValue in fingerDigitValues.Item1)
                    {
                        //Converts int to FingerDigit.
                        object fingerDigit = Enum.Parse(typeof(Infrastructure.Crosscutting.Framework.Utils.FingerDigit), string.Format("{0}", fingerDigitValue));

                        //Adds a new empty FingerprintSpecimen object for each finger digit.
                        Guid newId = IdentityGenerator.NewSequentialGuid();
                        // Each specimen gets its own sequential Guid and is tied to the parent
                        // only through parentId, so the parent must already have its Id at this
                        // point.
                        FingerprintSpecimen fingerprintSpecimen = FingerprintSpecimenFactory.CreateFingerprintSpecimen(
                            parentId: fingerprintBiometricRegister.Id, fingerDigit: (int)fingerDigit, newId: newId);

                        // The adds are only tracked here. Nothing is written until SaveChanges,
                        // which is why the register and its specimens are stored together or not
                        // at all.
                        this._fingerprintSpecimenRepository.Add(fingerprintSpecimen, serviceHeader);
                    }

                    //Change the state of the current DbContext
                    dbContextScope.SaveChanges(serviceHeader);
                    // The projection is taken after SaveChanges, so the DTO reflects the entity as
                    // it stands once it has been saved.
                    return fingerprintBiometricRegister.ProjectedAs<FingerprintBiometricRegisterDTO>();
                }
            }

            // Only a null DTO reaches this line.
            return null;
        }


        /// <summary>
        /// Updates an existing fingerprint biometric register.
        /// </summary>
        /// <param name="fingerprintBiometricRegisterDTO">FingerprintBiometricRegisterDTO object that holds information about the fingerprint biometric register which will be updated.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>True if the fingerprint biometric register has been updated, or false if something wrong happened.</returns>
        public bool UpdateFingerprintBiometricRegister(FingerprintBiometricRegisterDTO fingerprintBiometricRegisterDTO, ServiceHeader serviceHeader)
        {
            // A null DTO or an empty Id returns false without opening a scope.
            if (fingerprintBiometricRegisterDTO == null || fingerprintBiometricRegisterDTO.Id == Guid.Empty)
            {
                return false;
            }

            //The call to the IDbContextScopeFactory.Create() method is what creates the DbContext.
            using (var dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
            {
                // The DTO's Id is used only to load the stored register. The replacement entity
                // below is built from the DTO's other fields.
                var fingerprintBiometricRegister = _fingerprintBiometricRegisterRepository.Get(fingerprintBiometricRegisterDTO.Id, serviceHeader);

                if (fingerprintBiometricRegister != null)
                {

                    // A fresh entity is built from the DTO through the same factory and lock rules
                    // as on creation, so updates and inserts apply identical construction logic
                    // before Merge applies it to the loaded entity.
                    FingerprintBiometricRegister newFingerprintBiometricRegister = 
                        FingerprintBiometricRegisterFactory.CreateFingerprintBiometricRegister(customerId: fingerprintBiometricRegisterDTO.CustomerId, preferredFingerDigit: fingerprintBiometricRegisterDTO.PreferredFingerDigit, remarks: fingerprintBiometricRegisterDTO.Remarks);
                    
                    // Both branches are needed so that unlocking through an update is possible.
                    // Setting only Lock would never clear an existing lock.
                    if (fingerprintBiometricRegisterDTO.IsLocked)
                    {
                        newFingerprintBiometricRegister.Lock();
                    }
                    else
                    {
                        newFingerprintBiometricRegister.UnLock();
                    }

                    _fingerprintBiometricRegisterRepository.Merge(fingerprintBiometricRegister, newFingerprintBiometricRegister, serviceHeader);

                    // The result is true even when SaveChanges reports zero affected rows, for
                    // example when nothing differed. False comes only from the missing-register
                    // path.
                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
                
                // An Id with no stored register returns false rather than throwing.
                return false;
            }
        }


        /// <summary>
        /// Finds all the fingerprint biometric registers available.
        /// </summary>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>List of all FingerprintBiometricRegisterDTO objects that could be found, or null if there is none.</returns>
        public List<FingerprintBiometricRegisterDTO> FindFingerprintBiometricRegisters(ServiceHeader serviceHeader)
        {
            //The call to the IDbContextScopeFactory.CreateReadOnly() method is what creates the read-only DbContext scope.
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
            {
                var fingerprintBiometricRegisterList = this._fingerprintBiometricRegisterRepository.GetAll(serviceHeader);

                // An empty result is reported as null rather than an empty list, so callers must
                // check for null before enumerating.
                if (fingerprintBiometricRegisterList != null && fingerprintBiometricRegisterList.Any())
                {
                    return fingerprintBiometricRegisterList.ProjectedAsCollection<FingerprintBiometricRegisterDTO>();
                }
                
                return null;
            }
        }


        /// <summary>
        /// Finds a collection of fingerprint biometric registers in a pageable way.
        /// </summary>
        /// <param name="pageSize">Page size.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>List, page size and total fingerprint biometric registers count of found FingerprintBiometricRegisterDTO objects that could be found, or null if there are none.</returns>
        public PageCollectionInfo<FingerprintBiometricRegisterDTO> FindFingerprintBiometricRegisters(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            //The call to the IDbContextScopeFactory.CreateReadOnly() method is what creates the read-only DbContext scope.
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
            {
                ISpecification<FingerprintBiometricRegister> fingerprintBiometricRegisterSpec = FingerprintBiometricRegisterSpecifications.DefaultSpec();
                // Paging is ordered by SequentialId in descending order. Changing this field or
                // the direction changes which items fall on each page.
                List<string> sortFieldList = new List<string>() { "SequentialId" };
                PageCollectionInfo<FingerprintBiometricRegister> pageCollectionInfo = 
                    this._fingerprintBiometricRegisterRepository.AllMatchingPaged(fingerprintBiometricRegisterSpec, pageIndex: pageIndex, pageSize: pageSize, 
                                                                                    sequentialOrders: sortFieldList, orderByDirection: false, serviceHeader: serviceHeader);

                // A null page from the repository is passed on as null. Otherwise only the page
                // items are projected, while ItemsCount keeps the total count used for paging.
                if (pageCollectionInfo != null)
                {
                    var fingerprintBiometricRegisterDTOCollection = pageCollectionInfo.PageCollection.ProjectedAsCollection<FingerprintBiometricRegisterDTO>();
                    int itemsCount = pageCollectionInfo.ItemsCount;

                    return new PageCollectionInfo<FingerprintBiometricRegisterDTO>()
                    {
                        PageCollection = fingerprintBiometricRegisterDTOCollection,
                        ItemsCount = itemsCount
                    };
                }
                
                return null;
            }
        }


        /// <summary>
        /// Finds a collection of fingerprint biometric registers in a pageable way.
        /// </summary>
        /// <param name="text">Full text search parameter.</param>
        /// <param name="customerFilter">Customer filter.</param>
        /// <param name="pageSize">Page size.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>List, page size and total fingerprint biometric registers count of found FingerprintBiometricRegisterDTO objects that could be found, or null if there are none.</returns>
        public PageCollectionInfo<FingerprintBiometricRegisterDTO> FindFingerprintBiometricRegisters(string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            //The call to the IDbContextScopeFactory.CreateReadOnly() method is what creates the read-only DbContext scope.
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
            {
                // The text and customerFilter values are passed to the specification unchanged, so
                // any handling of empty text or filter values happens there.
                ISpecification<FingerprintBiometricRegister> fingerprintBiometricRegisterFullTextSearchSpec = FingerprintBiometricRegisterSpecifications.FingerprintBiometricRegisterFullText(text, customerFilter);
                List<string> sortFieldList = new List<string>() { "SequentialId" };
                PageCollectionInfo<FingerprintBiometricRegister> pageCollectionInfo = 
                    this._fingerprintBiometricRegisterRepository.AllMatchingPaged(fingerprintBiometricRegisterFullTextSearchSpec, pageIndex: pageIndex, pageSize: pageSize,
                                                                                    sequentialOrders: sortFieldList, orderByDirection: false, serviceHeader: serviceHeader);

                if (pageCollectionInfo != null)
                {
                    // The projection covers only the current page, while ItemsCount keeps the
                    // repository's total for the whole search.
                    var fingerprintBiometricRegisterDTOCollection = pageCollectionInfo.PageCollection.ProjectedAsCollection<FingerprintBiometricRegisterDTO>();
                    int itemsCount = pageCollectionInfo.ItemsCount;

                    return new PageCollectionInfo<FingerprintBiometricRegisterDTO>()
                    {
                        PageCollection = fingerprintBiometricRegisterDTOCollection,
                        ItemsCount = itemsCount
                    };
                }
                
                return null;
            }
        }


        /// <summary>
        /// Finds a FingerprintBiometricRegisterDTO object given its identifier.
        /// </summary>
        /// <param name="fingerprintBiometricRegisterId">FingerprintBiometricRegister unique identifier.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>FingerprintBiometricRegisterDTO object if it has been found, or null if it hasn't been found.</returns>
        public FingerprintBiometricRegisterDTO FindFingerprintBiometricRegister(Guid fingerprintBiometricRegisterId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a read-only scope or querying the database.
            if (fingerprintBiometricRegisterId != Guid.Empty)
            {
                //The call to the IDbContextScopeFactory.CreateReadOnly() method is what creates the read-only DbContext scope.
                using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
                {
                    var fingerprintBiometricRegister = this._fingerprintBiometricRegisterRepository.Get(fingerprintBiometricRegisterId, serviceHeader);
                    
                    if (fingerprintBiometricRegister != null)
                    {
                        return fingerprintBiometricRegister.ProjectedAs<FingerprintBiometricRegisterDTO>();
                    }
                    
                    return null;
                }
            }
            
            return null;
        }


        /// <summary>
        /// Finds a collection of FingerprintBiometricRegisterDTO objects given a customer identifier.
        /// </summary>
        /// <param name="customerId">Customer unique identifier.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returned>List of all FingerprintBiometricRegisterDTO objects that could be found, or null if there is none.</returned>
        public List<FingerprintBiometricRegisterDTO> FindFingerprintBiometricRegistersByCustomerId(Guid customerId, ServiceHeader serviceHeader)
        {
            if (customerId != Guid.Empty)
            {
                //The call to the IDbContextScopeFactory.CreateReadOnly() method is what creates the read-only DbContext scope.
                using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
                {
                    //Rule: A customer can only have one fingerprint biometric register.
                    ISpecification<FingerprintBiometricRegister> fingerprintBiometricRegisterWithCustomerIdSpec = FingerprintBiometricRegisterSpecifications.FingerprintBiometricRegisterWithCustomerId(customerId);
                    // A list is returned even though the rule allows one register per customer,
                    // because the rule is enforced only by the check in
                    // AddNewFingerprintBiometricRegister.
                    List<FingerprintBiometricRegister> fingerprintBiometricRegisterList = this._fingerprintBiometricRegisterRepository.AllMatching(fingerprintBiometricRegisterWithCustomerIdSpec, serviceHeader);
                    
                    // As with the other finders, no match yields null instead of an empty list.
                    // AddNewFingerprintBiometricRegister and FindPreferredFingerprintSpecimen both
                    // depend on this null check.
                    if (fingerprintBiometricRegisterList != null && fingerprintBiometricRegisterList.Any())
                    {
                        return fingerprintBiometricRegisterList.ProjectedAsCollection<FingerprintBiometricRegisterDTO>();
                    }
                    
                    return null;
                }
            }
            
            // An empty customer id returns null, which callers cannot tell apart from a customer
            // without a register.
            return null;
        }
        #endregion

        #region FingerprintSpecimen CRUD Methods
        /// <summary>
        /// Updates an existing fingerprint specimen (template).
        /// </summary>
        /// <param name="fingerprintSpecimenDTO">FingerprintSpecimenDTO object that holds information about the fingerprint specimen which will be updated.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>True if the fingerprint specimen has been updated, or false if something wrong happened.</returns>
        public bool UpdateFingerprintSpecimen(FingerprintSpecimenDTO fingerprintSpecimenDTO, ServiceHeader serviceHeader)
        {
            if (fingerprintSpecimenDTO == null || fingerprintSpecimenDTO.Id == Guid.Empty)
            {
                return false;
            }

            //The call to the IDbContextScopeFactory.Create() method is what creates the DbContext.
            using (var dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
            {
                var fingerprintSpecimen = this._fingerprintSpecimenRepository.Get(fingerprintSpecimenDTO.Id, serviceHeader);

                if (fingerprintSpecimen != null)
                {

                    fingerprintSpecimen.MinutiaeTemplateFormat = fingerprintSpecimenDTO.MinutiaeTemplateFormat;
                    fingerprintSpecimen.MinutiaeTemplateFormatDesc = fingerprintSpecimenDTO.MinutiaeTemplateFormatDesc;
                    fingerprintSpecimen.MinutiaeTemplateQuality = fingerprintSpecimenDTO.MinutiaeTemplateQuality;
                    fingerprintSpecimen.Remarks = fingerprintSpecimenDTO.Remarks;

                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
                
                return false;
            }
        }


        /// <summary>
        /// Finds fingerprint specimens (templates) belonging to a given fingerprint biometric register.
        /// </summary>
        /// <param name="fingerprintBiometricRegisterId">FingerprintBiometricRegister unique identifier.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>List of fingerprint specimens (templates) that could be found.</returns>
        public List<FingerprintSpecimenDTO> FindFingerprintSpecimens(Guid fingerprintBiometricRegisterId, ServiceHeader serviceHeader)
        {
            //The call to the IDbContextScopeFactory.CreateReadOnly() method is what creates the read-only DbContext scope.
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
            {
                ISpecification<FingerprintSpecimen> fingerprintSpecimenWithParentIdSpec = FingerprintSpecimenSpecifications.FingerprintSpecimenWithFingerprintBiometricRegisterId(fingerprintBiometricRegisterId);
                // There is no Guid.Empty guard here, so an empty id goes to the query as given.
                return this._fingerprintSpecimenRepository.AllMatching<FingerprintSpecimenDTO>(fingerprintSpecimenWithParentIdSpec, serviceHeader);
            }
        }


        /// <summary>
        /// Finds a specific fingerprint specimen (template) given its unique identifier.
        /// </summary>
        /// <param name="fingerprintSpecimenId">FingerprintSpecimen unique identifier.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>FingerprintSpecimenDTO object if it has been found, or null if it hasn't been found.</returns>
        public FingerprintSpecimenDTO FindFingerprintSpecimen(Guid fingerprintSpecimenId, ServiceHeader serviceHeader)
        {
            //The call to the IDbContextScopeFactory.CreateReadOnly() method is what creates the read-only DbContext scope.
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
            {
                // The repository projects straight to the DTO. Whatever it returns for an unknown
                // id is passed through unchanged.
                return this._fingerprintSpecimenRepository.Get<FingerprintSpecimenDTO>(fingerprintSpecimenId, serviceHeader);
            }
        }


        /// <summary>
        /// Finds a specific preferred fingerprint specimen (template) for a given customer identifier.
        /// </summary>
        /// <param name="customerId">Customer unique identifier.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>FingerprintSpecimenDTO object if preferred FingerprintSpecimenDTO object has been found, or null if it hasn't been found.</returns>
        public FingerprintSpecimenDTO FindPreferredFingerprintSpecimen(Guid customerId, ServiceHeader serviceHeader)
        {
            // The result stays null for three cases: the customer has no register, the register is
            // locked, or no specimen exists for the preferred finger.
            FingerprintSpecimenDTO preferredFingerprintSpecimenDTO = null;

            List<FingerprintBiometricRegisterDTO> fingerprintBiometricRegisterDTOList = this.FindFingerprintBiometricRegistersByCustomerId(customerId, serviceHeader);
            if (fingerprintBiometricRegisterDTOList != null && fingerprintBiometricRegisterDTOList.Any())
            {
                // Only the first register is considered, which matches the
                // one-register-per-customer rule.
                var fingerprintBiometricRegisterDTO = fingerprintBiometricRegisterDTOList.FirstOrDefault();
                // A locked register never yields a preferred specimen, even when a template for
                // that finger exists.
                if (!fingerprintBiometricRegisterDTO.IsLocked)
                {
                    // The private overload is used so that only the specimen for
                    // PreferredFingerDigit is loaded instead of all the register's specimens. Its
                    // read-only scope joins the ambient one.
                    List<FingerprintSpecimenDTO> fingerprintSpecimenDTOList = this.FindFingerprintSpecimens(fingerprintBiometricRegisterDTO.Id, fingerprintBiometricRegisterDTO.PreferredFingerDigit, serviceHeader);
                    if (fingerprintSpecimenDTOList != null && fingerprintSpecimenDTOList.Any())
                    {
                        // If several specimens match the register and digit, the first one
                        // returned is used.
                        preferredFingerprintSpecimenDTO = fingerprintSpecimenDTOList.FirstOrDefault();
                    }
                }
            }

            return preferredFingerprintSpecimenDTO;
        }


        #endregion

        #region FingerprintAcquisitionHistory CRUD Methods
        /// <summary>
        /// Finds fingerprint acquisition history belonging to a given fingerprint biometric register.
        /// </summary>
        /// <param name="fingerprintBiometricRegisterId">FingerprintBiometricRegister unique identifier.</param>
        /// <param name="pageSize">Page size.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>Page of fingerprint acquisition history entries that could be found.</returns>
        public PageCollectionInfo<FingerprintAcquisitionHistoryDTO> FindFingerprintAcquisitionHistory(Guid fingerprintBiometricRegisterId, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            //The call to the IDbContextScopeFactory.CreateReadOnly() method is what creates the read-only DbContext scope.
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
            {
                ISpecification<FingerprintAcquisitionHistory> fingerprintAcquisitionHistoryWithParentIdSpec = FingerprintAcquisitionHistorySpecifications.FingerprintAcquisitionHistoryWithFingerprintBiometricRegisterId(fingerprintBiometricRegisterId);
                List<string> sortFieldList = new List<string>() { "SequentialId" };
                // Paging, ordering by SequentialId in descending order, and projection to DTOs are
                // all done by the repository. Unlike the register searches, no null-to-null
                // mapping happens here.
                return this._fingerprintAcquisitionHistoryRepository.AllMatchingPaged<FingerprintAcquisitionHistoryDTO>(fingerprintAcquisitionHistoryWithParentIdSpec, 
                                                                                                                    pageIndex: pageIndex, pageSize: pageSize,
                                                                                                                    sequentialOrders: sortFieldList, orderByDirection: false, 
                                                                                                                    serviceHeader: serviceHeader);
            }
        }


        /// <summary>
        /// Adds a new fingerprint acquisition history.
        /// </summary>
        /// <param name="fingerprintAcquisitionHistoryDTO">FingerprintAcquisitionHistoryDTO object that holds information about the fingerprint acquisition history which will be created.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>The FingerprintAcquisitionHistoryDTO object just added, or null if it has not been created.</returns>
        public FingerprintAcquisitionHistoryDTO AddNewFingerprintAcquisitionHistory(FingerprintAcquisitionHistoryDTO fingerprintAcquisitionHistoryDTO, ServiceHeader serviceHeader)
        {
            //The call to the IDbContextScopeFactory.Create() method is what creates the DbContext.
            using (var dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
            {
                // The DTO's enum-typed fields are cast to int because the factory takes plain
                // integer codes. The values are stored exactly as the caller supplies them.
                var fingerprintAcquisitionHistory = FingerprintAcquisitionHistoryFactory.CreateFingerprintAcquisitionHistory
                    (fingerprintBiometricRegisterId: fingerprintAcquisitionHistoryDTO.FingerprintBiometricRegisterId, branchId: fingerprintAcquisitionHistoryDTO.BranchId,
                    fingerDigit: (int)fingerprintAcquisitionHistoryDTO.FingerDigit, acquisitionEvent: (int)fingerprintAcquisitionHistoryDTO.AcquisitionEvent,
                    deviceName: fingerprintAcquisitionHistoryDTO.DeviceName, templateFormat: (int)fingerprintAcquisitionHistoryDTO.TemplateFormat, 
                    templateFormatDesc: fingerprintAcquisitionHistoryDTO.TemplateFormatDesc,
                    templateQuality: (int)fingerprintAcquisitionHistoryDTO.TemplateQuality, authenticationScore: fingerprintAcquisitionHistoryDTO.AuthenticationScore, 
                    qualityThreshold: fingerprintAcquisitionHistoryDTO.QualityThreshold, remarks: fingerprintAcquisitionHistoryDTO.Remarks,
                    applicationDisplayName: fingerprintAcquisitionHistoryDTO.ApplicationDisplayName, applicationUserName: fingerprintAcquisitionHistoryDTO.ApplicationUserName,
                    environmentUserName: fingerprintAcquisitionHistoryDTO.EnvironmentUserName, environmentMachineName: fingerprintAcquisitionHistoryDTO.EnvironmentMachineName,
                    environmentDomainName: fingerprintAcquisitionHistoryDTO.EnvironmentDomainName, environmentOSVersion: fingerprintAcquisitionHistoryDTO.EnvironmentOSVersion,
                    environmentMACAddress: fingerprintAcquisitionHistoryDTO.EnvironmentMACAddress, environmentMotherboardSerialNumber: fingerprintAcquisitionHistoryDTO.EnvironmentMotherboardSerialNumber,
                    environmentProcessorId: fingerprintAcquisitionHistoryDTO.EnvironmentProcessorId, environmentIPAddress: fingerprintAcquisitionHistoryDTO.EnvironmentIPAddress,
                    serviceHeader: serviceHeader);

                //Parent Entity
                this._fingerprintAcquisitionHistoryRepository.Add(fingerprintAcquisitionHistory, serviceHeader);

                //Change the state of the current DbContext
                return dbContextScope.SaveChanges(serviceHeader) > 0 ? fingerprintAcquisitionHistory.ProjectedAs<FingerprintAcquisitionHistoryDTO>() : null;
            }
        }
        #endregion

        #region Auxiliar Methods
        /// <summary>
        /// Finds fingerprint specimens (templates) given a fingerprint biometric register identifier and finger digit.
        /// </summary>
        /// <param name="fingerprintBiometricRegisterId">FingerprintBiometricRegister unique identifier.</param>
        /// <param name="fingerDigit">Finger digit code.</param>
        /// <param name="serviceHeader">This parameter contains commom data across all service invocations.</param>
        /// <returns>List of fingerprint specimens (templates) that could be found.</returns>
        private List<FingerprintSpecimenDTO> FindFingerprintSpecimens(Guid fingerprintBiometricRegisterId, int fingerDigit, ServiceHeader serviceHeader)
        {
            //The call to the IDbContextScopeFactory.CreateReadOnly() method is what creates the read-only DbContext scope.
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExistingOrCreateNewNoTransaction))
            {
                // Filtering by both the register id and the finger digit narrows the result to the
                // templates for a single finger.
                ISpecification<FingerprintSpecimen> fingerprintSpecimenWithParentIdAndFingerDigitSpec = FingerprintSpecimenSpecifications.FingerprintSpecimenWithFingerprintBiometricRegisterIdAndFingerDigit(fingerprintBiometricRegisterId, fingerDigit);
                return this._fingerprintSpecimenRepository.AllMatching<FingerprintSpecimenDTO>(fingerprintSpecimenWithParentIdAndFingerDigitSpec, serviceHeader);
            }
        }
        #endregion
    }
}
