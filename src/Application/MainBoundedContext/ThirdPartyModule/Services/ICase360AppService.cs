/*
 * Declares the WCF contract for Case360 member-file work: paging through pending member files,
 * writing back a member number or group code keyed by an origin identifier, and uploading media
 * under a given file name, with each write reporting its outcome as a bool.
 */
using System.ServiceModel;
using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.ThirdPartyModule;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    [ServiceContract]
    public interface ICase360AppService
    {
        [OperationContract]
        PageCollectionInfo<Case360MemberFileDTO> FindPendingCase360MemberFiles(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract]
        bool UpdateMemberNumber(string originIdentifier, string formattedMemberNumber, ServiceHeader serviceHeader);

        [OperationContract]
        bool UpdateGroupCode(string originIdentifier, string formattedMemberNumber, ServiceHeader serviceHeader);

        [OperationContract]
        bool UploadFile(MediaDTO mediaDTO, string fileName, ServiceHeader serviceHeader);
    }
}
