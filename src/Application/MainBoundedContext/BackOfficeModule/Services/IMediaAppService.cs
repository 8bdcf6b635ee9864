/*
 * Declares a lookup of one media item by id, returned as a MediaDTO.
 */
using System;
using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface IMediaAppService
    {
        MediaDTO GetMedia(Guid mediaId, ServiceHeader serviceHeader);
    }
}
