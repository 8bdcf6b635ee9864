/*
 * Handles creating, updating and querying morgue patient document records. It turns DTOs into
 * domain entities through a factory and saves them with a repository inside a database context
 * scope. Writes first project the DTO to a binding model and validate it, throwing when errors are
 * found. They then open a writable scope, build or merge the entity, and save. Reads open a
 * read-only scope and let the repository project matches straight into DTOs. The two injected
 * collaborators are the only shared state and are fixed at construction.
 */
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.DTO;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientDocumentAgg;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq.Expressions;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.Seedwork;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    /// <summary>
    /// <see cref="MorguePatientDocument"/> Application Service.
    /// </summary>
    public class MorguePatientDocumentAppService : IMorguePatientDocumentAppService
    {
        /// <summary>
        /// Creates the writable or read-only scope that every public method opens before touching
        /// the repository, so work and saves are grouped per call.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Repository used for adding, fetching, merging and querying document entities; it is used
        /// only inside a scope opened from the factory above.
        /// </summary>
        private readonly IRepository<MorguePatientDocument> _morguePatientDocumentRepository;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="dbContextScopeFactory"></param>
        /// <param name="morguePatientDocumentRepository"></param>
        public MorguePatientDocumentAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<MorguePatientDocument> morguePatientDocumentRepository)
        {
            // Both dependencies are checked up front so a missing one fails at construction rather
            // than on the first service call.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (morguePatientDocumentRepository == null)
                throw new ArgumentNullException("morguePatientDocumentRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _morguePatientDocumentRepository = morguePatientDocumentRepository;
        }

        #region IMorguePatientDocumentAppService Members

        /// <summary>
        /// Adds a new <see cref="MorguePatientDocumentDTO"/> using the information given in the input <paramref name="morguePatientDocumentDTO"/>.
        /// If all validation goes None the newly created instance is returned, otherwise a null reference is returned.
        /// </summary>
        /// <param name="morguePatientDocumentDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<MorguePatientDocumentDTO> AddNewMorguePatientDocumentAsync(
            MorguePatientDocumentDTO morguePatientDocumentDTO, ServiceHeader serviceHeader)
        {
            // Validation runs on a binding-model projection of the DTO, so the rules come from
            // that model's attributes and not from the DTO itself.
            var morguePatientDocumentBindingModel = morguePatientDocumentDTO.ProjectedAs<MorguePatientDocumentBindingModel>();
            morguePatientDocumentBindingModel.ValidateAll();

            // Invalid input throws, with every error message joined by newlines into one message,
            // instead of returning null; the scope is never opened in that case.
            if (morguePatientDocumentBindingModel.HasErrors)
                throw new InvalidOperationException(String.Join(Environment.NewLine,
                    morguePatientDocumentBindingModel.ErrorMessages));

            // The writable scope is disposed when the method returns, so the save has to happen
            // inside this block.
            using (var dbScope = _dbContextScopeFactory.Create())
            {
                // Only the patient id and the four file fields are taken from the DTO; any other
                // DTO values, including its Id, are not passed to the factory.
                var morguePatientDocument = MorguePatientDocumentFactory.CreateMorguePatientDocument(
                    morguePatientDocumentDTO.MorguePatientId, 
                    morguePatientDocumentDTO.FileName, 
                    morguePatientDocumentDTO.FileTitle,
                    morguePatientDocumentDTO.FileDescription, 
                    morguePatientDocumentDTO.FileMIMEType);

                // Add only registers the entity with the scope; nothing is written until the save
                // below.
                _morguePatientDocumentRepository.Add(morguePatientDocument, serviceHeader);

                // SaveChangesAsync reports how many changes were written. With one new row it
                // returns 1 and the saved entity is projected back to a DTO; with 0 the caller
                // gets null.
                return await dbScope.SaveChangesAsync(serviceHeader) > 0 
                    ? morguePatientDocument.ProjectedAs<MorguePatientDocumentDTO>() : null;
            }
        }

        /// <summary>
        /// Updates a <see cref="MorguePatientDocument"/> using the information given in the input <paramref name="morguePatientDocumentDTO"/>.
        /// If all validation goes None True is returned, otherwise False is returned.
        /// </summary>
        /// <param name="morguePatientDocumentDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<bool> UpdateMorguePatientDocumentAsync(MorguePatientDocumentDTO morguePatientDocumentDTO,
            ServiceHeader serviceHeader)
        {
            // Update uses the same binding-model validation and exception path as add.
            var mbm = morguePatientDocumentDTO.ProjectedAs<MorguePatientDocumentBindingModel>();
            mbm.ValidateAll();

            if (mbm.HasErrors)
                throw new InvalidOperationException(String.Join(Environment.NewLine, mbm.ErrorMessages));

            using (var dbScope = _dbContextScopeFactory.Create())
            {
                // The existing entity is looked up by the DTO's Id inside the writable scope, so
                // the merge below is tracked by the same scope that saves.
                var morguePatientDocument = await _morguePatientDocumentRepository.GetAsync(
                    morguePatientDocumentDTO.Id, serviceHeader);
                // When no entity matches the Id, the merge is skipped and the method still saves,
                // returning whether that save reported any changes.
                if (morguePatientDocument != null)
                {
                    // A fresh entity is built from the DTO only as the source of new values; Merge
                    // copies them onto the tracked entity rather than adding this instance.
                    var updated = MorguePatientDocumentFactory.CreateMorguePatientDocument(
                        morguePatientDocumentDTO.MorguePatientId,
                        morguePatientDocumentDTO.FileName,
                        morguePatientDocumentDTO.FileTitle,
                        morguePatientDocumentDTO.FileDescription,
                        morguePatientDocumentDTO.FileMIMEType);

                    _morguePatientDocumentRepository.Merge(morguePatientDocument, updated, serviceHeader);
                }

                // True means at least one change was written. A merge that alters nothing can
                // therefore still return false.
                return await dbScope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Find all <see cref="MorguePatientDocumentDTO"/> on the server.
        /// </summary>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<List<MorguePatientDocumentDTO>> FindMorguePatientDocumentsAsync(ServiceHeader serviceHeader)
        {
            // A read-only scope is used because no query in this method saves anything.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var defaultSpec = MorguePatientDocumentSpecifications.DefaultSpec();

                // The default specification with an empty include list returns every document the
                // specification allows, projected to DTOs by the repository.
                return await _morguePatientDocumentRepository.AllMatchingAsync<MorguePatientDocumentDTO>(defaultSpec,
                    serviceHeader, new Expression<Func<MorguePatientDocument, object>>[] { });
            }
        }

        /// <summary>
        /// Find an <see cref="PageCollectionInfo{T}"/> of <see cref="MorguePatientDocumentDTO"/> elements on the server using the specified options.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<MorguePatientDocumentDTO>> FindMorguePatientDocumentsAsync(string text,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Null, empty or whitespace-only text such as "  " falls back to the default
                // specification; any other text switches to the full-text search.
                var mspec = string.IsNullOrWhiteSpace(text) ? MorguePatientDocumentSpecifications.DefaultSpec()
                    : MorguePatientDocumentSpecifications.MorguePatientDocumentFullText(text);

                // Sorting by SequentialId, with the same flag passed alongside it, keeps the page
                // order stable, so page 2 follows page 1 without overlaps.
                var sortOrders = new List<string> { "SequentialId" };

                return await _morguePatientDocumentRepository.AllMatchingPagedAsync<MorguePatientDocumentDTO>(
                    mspec, pageIndex, pageSize, sortOrders, true, serviceHeader, new Expression<Func<MorguePatientDocument, object>>[] { });
            }
        }

        /// <summary>
        /// Find an <see cref="PageCollectionInfo{T}"/> of <see cref="MorguePatientDocumentDTO"/> elements on the server using the specified options.
        /// </summary>
        /// <param name="morguePatientId"></param>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<MorguePatientDocumentDTO>> FindMorguePatientDocumentsAsync(
            Guid morguePatientId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Here the text is passed on as given, even when blank, together with the patient
                // id, so the specification decides how an empty search is handled.
                var mspec = MorguePatientDocumentSpecifications.MorguePatientDocumentFullText(morguePatientId, text);

                // This uses the same sort key as the unfiltered paged search, so both searches
                // order results alike.
                var sortOrders = new List<string> { "SequentialId" };

                return await _morguePatientDocumentRepository.AllMatchingPagedAsync<MorguePatientDocumentDTO>(
                    mspec, pageIndex, pageSize, sortOrders, true, serviceHeader, new Expression<Func<MorguePatientDocument, object>>[] { });
            }
        }

        /// <summary>
        /// Finds a <see cref="MorguePatientDocumentDTO"/> given its <paramref name="morguePatientDocumentId"/>.
        /// </summary>
        /// <param name="morguePatientDocumentId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<MorguePatientDocumentDTO> FindMorguePatientDocumentAsync(Guid morguePatientDocumentId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The repository fetches by id and projects to a DTO in one call; what it returns
                // for an unknown id is decided by the repository.
                return await _morguePatientDocumentRepository.GetAsync<MorguePatientDocumentDTO>(morguePatientDocumentId, serviceHeader);
            }
        }

        #endregion
    }
}
