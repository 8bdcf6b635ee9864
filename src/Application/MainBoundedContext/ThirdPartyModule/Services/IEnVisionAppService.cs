/*
 * Declares the WCF contract for a single paged search over EnVision member files, filtered by free
 * text and returning a PageCollectionInfo for the requested page index and size.
 */
using System.ServiceModel;

using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.ThirdPartyModule;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    [ServiceContract]
    public interface IEnVisionAppService
    {
        [OperationContract]
        PageCollectionInfo<EnVisionMemberFileDTO> FindEnVisionMemberFiles(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
