/*
 * Fetches a single media record by id and returns it as a MediaDTO, reading inside a read-only
 * DbContext scope.
 */
using System;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.MediaAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public class MediaAppService : IMediaAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Media> _mediaRepository;

        /// <summary>
        /// Both dependencies are required; either being null throws ArgumentNullException at
        /// construction.
        /// </summary>
        public MediaAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Media> mediaRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (mediaRepository == null)
                throw new ArgumentNullException("mediaRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _mediaRepository = mediaRepository;
        }

        public MediaDTO GetMedia(Guid mediaId, ServiceHeader serviceHeader)
        {
            // An empty id returns null at once, without opening a scope or querying.
            if (mediaId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var media = _mediaRepository.Get(mediaId, serviceHeader);

                // A missing record gives null rather than an exception. Only a found entity is
                // projected, and that happens before the scope is disposed.
                return media == null ? null : media.ProjectedAs<MediaDTO>();
            }
        }
    }
}
