/*
 * Manages employer records and each employer's disbursement factors. Writes validate the incoming
 * DTO, build a domain Employer through EmployerFactory with an Address value object, save inside a
 * database context scope, and then clear the cached employer lists for the caller's application
 * domain. Reads either page through the repository or flatten the parent employers and their
 * children into one list with depth and ancestor names, and they pass the resulting DTOs to the
 * EDMS proxy. Disbursement factors are replaced as a whole set. The overloads that also take
 * factors save the employer first, then the factors with a separate save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valrezo.EntityFramework.Interfaces;
using Infrastructure.Crosscutting.Framework.Utils;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext.ValueObjects;
using Domain.MainBoundedContext.RegistryModule.Aggregates.EmployerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.EmployerDisbursementFactorAgg;
using Domain.Seedwork;
using LazyCache;
using Infrastructure.Crosscutting.Framework.Extensions;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Infrastructure.Crosscutting.Framework;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Application.MainBoundedContext.ThirdPartyModule.Services;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    /// <summary>
    /// Depends on one scope factory, two repositories, one cache and the EDMS proxy. Every write
    /// runs inside a scope from _dbContextScopeFactory, and every read inside a read-only scope.
    /// </summary>
    public class EmployerAppService : IEmployerAppService
    {
        /// <summary>
        /// Source of both the writable and the read-only scopes, so changes made through the
        /// repositories are saved only when the scope's SaveChanges runs.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Employer> _employerRepository;
        private readonly IRepository<EmployerDisbursementFactor> _employerDisbursementFactorRepository;
        /// <summary>
        /// Holds the flattened employer lists under keys built from ApplicationDomainName; the
        /// write methods below remove those keys.
        /// </summary>
        private readonly IAppCache _appCache;
        /// <summary>
        /// Called with the employer DTOs just before each list or page leaves this service.
        /// </summary>
        private readonly IEdmsProxyService _edmsProxyService;

        /// <summary>
        /// Rejects a null for any of the five dependencies, so the methods never have to check the
        /// fields.
        /// </summary>
        public EmployerAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<Employer> employerRepository,
            IRepository<EmployerDisbursementFactor> employerDisbursementFactorRepository,
            IAppCache appCache,
            IEdmsProxyService edmsProxyService)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (employerRepository == null)
            {
                throw new ArgumentNullException("employerRepository");
            }
            if (employerDisbursementFactorRepository == null)
            {
                throw new ArgumentNullException("employerDisbursementFactorRepository");
            }
            if (appCache == null)
            {
                throw new ArgumentNullException("appCache");
            }
            if (edmsProxyService == null)
            {
                throw new ArgumentNullException("edmsProxyService");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _employerRepository = employerRepository;
            _employerDisbursementFactorRepository = employerDisbursementFactorRepository;
            _appCache = appCache;
            _edmsProxyService = edmsProxyService;
        }


        /// <summary>
        /// Validation runs before the try block, so a rejected DTO throws without touching the
        /// database or the cache. The error messages are joined with newlines into a single
        /// InvalidOperationException. Returns the projected new employer, or null when SaveChanges
        /// reports zero written entries.
        /// </summary>
        public async Task<EmployerDTO> AddNewEmployerAsync(EmployerDTO employerDTO, ServiceHeader serviceHeader)
        {
            var employerBindingModel = employerDTO.ProjectedAs<EmployerBindingModel>();
            employerBindingModel.ValidateAll();
            if (employerBindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, employerBindingModel.ErrorMessages));
            }

            try
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    // The nine address fields of the DTO become one Address value object, which
                    // the factory takes in place of separate columns.
                    var address = new Address(employerDTO.AddressAddressLine1, employerDTO.AddressAddressLine2, employerDTO.AddressStreet, employerDTO.AddressPostalCode, employerDTO.AddressCity
                                            , employerDTO.AddressEmail, employerDTO.AddressLandLine, employerDTO.AddressMobileLine, employerDTO.AddressInternet);

                    var employer = EmployerFactory.CreateEmployer(employerDTO.ParentId, employerDTO.Description, address, employerDTO.CompanyCode, employerDTO.Type,
                        employerDTO.LoanClassificationDate, employerDTO.LoanInterestArrearsGracePeriod, employerDTO.MaximumGuarantees, employerDTO.ThrottleScoring,
                        employerDTO.EnforceLoanClassificationDate, employerDTO.EnforceMaximumGuarantees, employerDTO.ThrottleInternalLoaning);

                    // The lock flag is applied in both directions, so the DTO alone decides
                    // whether the new employer starts locked.
                    if (employerDTO.IsLocked)
                    {
                        employer.Lock();
                    }
                    else
                    {
                        employer.UnLock();
                    }

                    _employerRepository.Add(employer, serviceHeader);

                    // The employer counts as saved only when at least one entry was written.
                    bool saved = await scope.SaveChangesAsync(serviceHeader) > 0;

                    return saved ? employer.ProjectedAs<EmployerDTO>() : null;
                }
            }
            finally
            {
                // Both cache keys are cleared because FindCachedEmployers stores the full tree
                // under one key and the roots under the other. The finally block also clears them
                // when saving throws.
                _appCache.Remove(string.Format("{0}_FindEmployers", serviceHeader.ApplicationDomainName));
                _appCache.Remove(string.Format("{0}_FindEmployers_Roots", serviceHeader.ApplicationDomainName));
            }
        }


        /// <summary>
        /// Factors are written only when the employer was saved (the returned DTO is non-null) and
        /// the list has at least one entry. They are keyed by the Id of the returned DTO, which is
        /// the new employer. The bool result of UpdateEmployerDisbursementFactors is discarded.
        /// </summary>
        public async Task<EmployerDTO> AddNewEmployerAsync(EmployerDTO employerDTO, List<EmployerDisbursementFactorDTO> employerDisbursementFactorDTOs, ServiceHeader serviceHeader)
        {
            employerDTO = await this.AddNewEmployerAsync(employerDTO, serviceHeader);
            if (employerDTO != null && employerDisbursementFactorDTOs != null && employerDisbursementFactorDTOs.Any())
            {
                UpdateEmployerDisbursementFactors(employerDTO.Id, employerDisbursementFactorDTOs, serviceHeader);
            }
            return employerDTO;
        }

        /// <summary>
        /// Builds a complete new Employer from the DTO and merges it onto the stored one, so every
        /// mapped field is overwritten with the DTO's value. If no employer has the given Id,
        /// nothing is merged, but SaveChanges still runs and its count decides the result.
        /// </summary>
        public async Task<bool> UpdateEmployerAsync(EmployerDTO employerDTO, ServiceHeader serviceHeader)
        {
            var employerBindingModel = employerDTO.ProjectedAs<EmployerBindingModel>();
            employerBindingModel.ValidateAll();
            if (employerBindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, employerBindingModel.ErrorMessages));
            }

            try
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var employer = _employerRepository.Get(employerDTO.Id, serviceHeader);
                    if (employer != null)
                    {
                        var address = new Address(employerDTO.AddressAddressLine1, employerDTO.AddressAddressLine2, employerDTO.AddressStreet, employerDTO.AddressPostalCode, employerDTO.AddressCity
                                    , employerDTO.AddressEmail, employerDTO.AddressLandLine, employerDTO.AddressMobileLine, employerDTO.AddressInternet);

                        var employerUpdated = EmployerFactory.CreateEmployer(employerDTO.ParentId, employerDTO.Description, address, employerDTO.CompanyCode, employerDTO.Type,
                            employerDTO.LoanClassificationDate, employerDTO.LoanInterestArrearsGracePeriod, employerDTO.MaximumGuarantees, employerDTO.ThrottleScoring,
                            employerDTO.EnforceLoanClassificationDate, employerDTO.EnforceMaximumGuarantees, employerDTO.ThrottleInternalLoaning);

                        if (employerDTO.IsLocked)
                        {
                            employerUpdated.Lock();
                        }
                        else
                        {
                            employerUpdated.UnLock();
                        }

                        _employerRepository.Merge(employer, employerUpdated, serviceHeader);
                    }

                    return await scope.SaveChangesAsync(serviceHeader) > 0;
                }
            }
            finally
            {
                _appCache.Remove(string.Format("{0}_FindEmployers", serviceHeader.ApplicationDomainName));
                _appCache.Remove(string.Format("{0}_FindEmployers_Roots", serviceHeader.ApplicationDomainName));
            }
        }

        /// <summary>
        /// The factor set is replaced only when the employer update returned true. A false from
        /// UpdateEmployerAsync leaves the existing factors as they are.
        /// </summary>
        public async Task<bool> UpdateEmployerAsync(EmployerDTO employerDTO, List<EmployerDisbursementFactorDTO> employerDisbursementFactorDTOs, ServiceHeader serviceHeader)
        {
            var updated = await this.UpdateEmployerAsync(employerDTO, serviceHeader);
            if (updated && employerDisbursementFactorDTOs != null && employerDisbursementFactorDTOs.Any())
            {
                UpdateEmployerDisbursementFactors(employerDTO.Id, employerDisbursementFactorDTOs, serviceHeader);
            }
            return updated;
        }

        /// <summary>
        /// Returns one page of all employers that match the default specification, sorted by
        /// SequentialId. A null repository result gives null rather than an empty page. Nothing
        /// here is cached.
        /// </summary>
        public PageCollectionInfo<EmployerDTO> FindEmployers(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = EmployerSpecifications.DefaultSpec();
                var orderBy = new List<string>()
                {
                    "SequentialId"
                };
                // pageIndex and pageSize go to the repository unchanged; this method does no range
                // checking of its own.
                var result = _employerRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);
                if (result != null)
                {
                    var pageDTOCollection = result.PageCollection.ProjectedAsCollection<EmployerDTO>();
                    var itemCount = result.ItemsCount;

                    //Generate EDMS public URL for Employer Legal Documents
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, pageDTOCollection.ExtendedToArray());

                    var pageCollectionInfo = new PageCollectionInfo<EmployerDTO>
                    {
                        PageCollection = pageDTOCollection,
                        ItemsCount = itemCount
                    };
                    return pageCollectionInfo;
                }
                return null;


            }
        }

        /// <summary>
        /// Async twin of the paged FindEmployers: same specification, ordering, null handling and
        /// EDMS call, but it awaits the repository.
        /// </summary>
        public async Task<PageCollectionInfo<EmployerDTO>> FindEmployersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = EmployerSpecifications.DefaultSpec();
                var orderBy = new List<string>()
                {
                    "SequentialId"
                };
                var result = await _employerRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderBy, true, serviceHeader);
                if (result != null)
                {
                    var pageDTOCollection = result.PageCollection.ProjectedAsCollection<EmployerDTO>();
                    var itemCount = result.ItemsCount;

                    //Generate EDMS public URL for Employer Legal Documents
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, pageDTOCollection.ExtendedToArray());

                    var pageCollectionInfo = new PageCollectionInfo<EmployerDTO>
                    {
                        PageCollection = pageDTOCollection,
                        ItemsCount = itemCount
                    };
                    return pageCollectionInfo;
                }
                return null;


            }
        }

        /// <summary>
        /// The cache key depends on the application domain and on traverseTree; updateDepth does
        /// not change the list that is built. An add or update clears both entries.
        /// </summary>
        public List<EmployerDTO> FindCachedEmployers(bool updateDepth, bool traverseTree, ServiceHeader serviceHeader)
        {
            // With ApplicationDomainName "X", traverseTree true uses key "X_FindEmployers" and
            // false uses "X_FindEmployers_Roots". On a miss, the list is built by the uncached
            // FindEmployers and stored under that key.
            var result = _appCache.GetOrAdd(string.Format(traverseTree ? "{0}_FindEmployers" : "{0}_FindEmployers_Roots", serviceHeader.ApplicationDomainName), () =>
            {
                return FindEmployers(serviceHeader, updateDepth, traverseTree);
            });

            return result;
        }

        /// <summary>
        /// Builds the full employer list on every call, without the cache, then filters it in
        /// memory by description text and pages the result. When there are no parent employers, it
        /// returns null instead of an empty page.
        /// </summary>
        public PageCollectionInfo<EmployerDTO> FindEmployers(string text, int pageIndex, int pageSize, bool updateDepth, bool traverseTree, ServiceHeader serviceHeader)
        {
            var employers = this.FindEmployers(serviceHeader, updateDepth, traverseTree);
            if (employers != null && employers.Any())
            {
                // The filtering runs on DTOs in memory through EmployerDTOSpecifications, not
                // through the database.
                return employers.AsQueryable().AllMatchingPaged(EmployerDTOSpecifications.DefaultSpec(text), pageIndex, pageSize);
            }
            return null;

        }


        /// <summary>
        /// With evaluateAncestor set, the whole tree is built and searched, so the result carries
        /// Depth and Ancestors; an unknown Id gives null. Otherwise the employer is read directly
        /// by Id and projected, and this method neither sets those tree fields nor calls the EDMS
        /// proxy.
        /// </summary>
        public EmployerDTO FindEmployer(Guid employerId, bool evaluateAncestor, ServiceHeader serviceHeader)
        {
            if (evaluateAncestor)
            {
                // The arguments false and true ask for the full traversed tree, since only that
                // path fills in Depth and Ancestors.
                var employers = this.FindEmployers(serviceHeader, false, true);
                if (employers != null && employers.Any())
                {
                    return employers.Where(x => x.Id == employerId).FirstOrDefault();
                }
                return null;
            }
            else
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {

                    var employer = _employerRepository.Get(employerId,serviceHeader);
                    if (employer != null)
                    {
                        return employer.ProjectedAs<EmployerDTO>();
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Loads the employers matched by ParentEmployers, with Children included. It then either
        /// flattens each tree depth-first, with every node added before its children, or just
        /// projects those parent employers. Returns null when none match.
        /// </summary>
        public List<EmployerDTO> FindEmployers(ServiceHeader serviceHeader, bool updateDepth = false, bool traverseTree = true)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = EmployerSpecifications.ParentEmployers();
                var employers = _employerRepository.AllMatching(spec, serviceHeader, new Expression<Func<Employer, object>>[] {
                    (c => c.Children)
                });
                if (employers != null && employers.Any())
                {
                    var employerList = new List<EmployerDTO>();
                    // The delegate is declared as null first so that the lambda assigned next can
                    // call itself for each child.
                    Action<EmployerDTO> traverse = null;
                    traverse = (node) =>
                    {
                        // Depth counts the Parent links above the node. For root A, child B and
                        // grandchild C, the node C gets depth 2 and Ancestors ["B", "A"], nearest
                        // first. A root gets 0 and an empty list.
                        var depth = 0;
                        var ancestors = new List<string>();

                        // Get Ancestors and Depth of Child Node
                        var ancestor = node;
                        // The walk follows the Parent references on the projected DTO, so Depth
                        // and Ancestors are only as complete as that projection's Parent chain.
                        while (ancestor.Parent != null)
                        {
                            ancestor = ancestor.Parent;
                            depth += 1;
                            ancestors.Add(ancestor.Description);
                        }

                        // Only the listed properties are copied onto a fresh DTO. Parent and
                        // Children are not copied, so the flat list holds no nested references
                        // back into the tree.
                        var nodeDTO = new EmployerDTO
                        {
                            Id = node.Id,
                            ParentId = node.ParentId,
                            Description = node.Description,
                            Type = node.Type,
                            Depth = depth,
                            AddressAddressLine1 = node.AddressAddressLine1,
                            AddressAddressLine2 = node.AddressAddressLine2,
                            AddressStreet = node.AddressStreet,
                            AddressPostalCode = node.AddressPostalCode,
                            AddressCity = node.AddressCity,
                            AddressEmail = node.AddressEmail,
                            AddressLandLine = node.AddressLandLine,
                            AddressMobileLine = node.AddressMobileLine,
                            AddressInternet = node.AddressInternet,
                            CompanyCode = node.CompanyCode,                            
                            LoanClassificationDate = node.LoanClassificationDate,
                            EnforceLoanClassificationDate = node.EnforceLoanClassificationDate,
                            MaximumGuarantees = node.MaximumGuarantees,
                            EnforceMaximumGuarantees = node.EnforceMaximumGuarantees,
                            ThrottleInternalLoaning = node.ThrottleInternalLoaning,
                            ThrottleScoring = node.ThrottleScoring,
                            IsLocked = node.IsLocked,
                            CreatedBy = node.CreatedBy,
                            CreatedDate = node.CreatedDate,
                            Ancestors = ancestors
                        };

                        employerList.Add(nodeDTO);
                        // A node with null Children ends that branch of the recursion.
                        if (node.Children != null)
                        {
                            foreach (var child in node.Children)
                            {
                                traverse(child);
                            }
                        }
                    };

                    if (traverseTree)
                    {
                        foreach (var colItem in employers)
                        {
                            // Each parent employer is projected once and becomes the start of its
                            // own depth-first walk; the results are appended to the shared
                            // employerList in that order.
                            traverse(colItem.ProjectedAs<EmployerDTO>());
                        }
                    }
                    else
                    {
                        // Roots-only mode replaces the list with the parent employers as
                        // projected. Their Depth and Ancestors are not computed here.
                        employerList = employers.ProjectedAsCollection<EmployerDTO>();
                    }

                    //Generate EDMS public URL for Employer Legal Documents
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, employerList.ExtendedToArray());

                    return employerList;
                }
                return null;
            }
        }

        #region Specifications
        /// <summary>
        /// Holds in-memory specifications over EmployerDTO, used by the text-search overload of
        /// FindEmployers.
        /// </summary>
        public static class EmployerDTOSpecifications
        {
            public static Specification<EmployerDTO> DefaultSpec(string text)
            {
                // Starting from TrueSpecification means that null, empty or whitespace text
                // matches every employer.
                Specification<EmployerDTO> specification = new TrueSpecification<EmployerDTO>();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    // The match is a case-insensitive ordinal substring test on Description, so
                    // "acme" matches "ACME Holdings".
                    var spec = new DirectSpecification<EmployerDTO>(c => c.Description.Contains(text, StringComparison.OrdinalIgnoreCase));
                    specification &= spec;
                }

                return specification;
            }
        }

        #endregion

        #region EmployerDisbursementFactor

        /// <summary>
        /// Returns null for Guid.Empty and for a null repository result. Otherwise it returns the
        /// projected factors of that employer, which may be an empty list.
        /// </summary>
        public List<EmployerDisbursementFactorDTO> FindEmployerDisbursementFactors(Guid employerId, ServiceHeader serviceHeader)
        {
            if (employerId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = EmployerDisbursementFactorSpecifications.EmployerDisbursementFactorWithEmployerId(employerId);
                    var factors = _employerDisbursementFactorRepository.AllMatching(spec, serviceHeader);
                    if (factors != null)
                    {
                        return factors.ProjectedAsCollection<EmployerDisbursementFactorDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces an employer's whole factor set in one scope and one SaveChanges: existing
        /// factors are removed, then the given ones are added. A null list or an unknown employer
        /// returns false without saving. An empty list removes all existing factors and adds none.
        /// </summary>
        public bool UpdateEmployerDisbursementFactors(Guid employerId, List<EmployerDisbursementFactorDTO> employerDisbursementFactors, ServiceHeader serviceHeader)
        {
            if (employerDisbursementFactors != null)
            {

                using (var scope = _dbContextScopeFactory.Create())
                {
                    var employer = _employerRepository.Get(employerId, serviceHeader);
                    if (employer != null)
                    {
                        // Remove all Employer Disbursement Factor on Employer
                        var employerDisbursementFactorDTOs = FindEmployerDisbursementFactors(employer.Id, serviceHeader);
                        if (employerDisbursementFactorDTOs != null && employerDisbursementFactorDTOs.Any())
                        {
                            foreach (var item in employerDisbursementFactorDTOs)
                            {
                                var factor = _employerDisbursementFactorRepository.Get(item.Id, serviceHeader);
                                if (factor != null)
                                {
                                    _employerDisbursementFactorRepository.Remove(factor, serviceHeader);
                                }
                            }
                        }
                        // Add new Employer Disbursement Factors
                        if (employerDisbursementFactors.Any())
                        {
                            foreach (var factor in employerDisbursementFactors)
                            {
                                // Each factor's lower and upper disbursement-day limits become a
                                // single NumericRange, for example days 1 to 15, which the factory
                                // takes together with the other four settings.
                                var disbursementDays = new NumericRange(factor.DisbursementDayLowerLimit, factor.DisbursementDayUpperLimit);
                                var employerDisbursementFactor = EmployerDisbursementFactorFactory.CreateEmployerDisbursementFactor(employer.Id, disbursementDays,
                                    factor.GracePeriod, factor.StandingOrderTrigger, factor.CapitalizeProratedInterest, factor.RecoverProratedInterestUpfront);
                                _employerDisbursementFactorRepository.Add(employerDisbursementFactor, serviceHeader);
                            }
                        }

                        // The removals and additions are saved together in this one call.
                        int entriesWritten = scope.SaveChanges(serviceHeader);
                        // Any non-negative count gives true, including zero when nothing changed.
                        return entriesWritten >= 0 ? true : false;
                    }
                    return false;
                }
            }
            return false;
        }
        #endregion
    }
}
