using System.ServiceModel;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO; 
using Application.MainBoundedContext.DTO.ThirdPartyModule;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    /// <summary>
    /// Servicio de la Capa de Aplicación, que implementa la interfaz IAlfrescoAppService y actúa como Fachada de negocio.
    /// </summary>
    [ServiceContract]
    public interface IAlfrescoAppService
    {
        /// <summary>
        ///  Busca los expedientes de afiliados pendientes en alfresco
        /// </summary>
        /// <param name="pageIndex">Indice de la página</param>
        /// <param name="pageSize">Tamaño de página</param>
        /// <param name="serviceHeader">Información de la petición al servicio</param>
        [OperationContract]
        PageCollectionInfo<AlfrescoMemberFileDTO> FindPendingAlfrescoMemberFiles(int pageIndex,int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Actualiza el NumberAmbit de un MemberFile en alfresco a través del id de la Afiliación
        /// </summary>
        /// <param name="serviceHeader">Información de la petición al servicio</param>
        [OperationContract]
        bool UpdateMemberNumber(string originIdentifier, string formattedMemberNumber, ServiceHeader serviceHeader);

        /// <summary>
        /// Actualiza el GroupCode de un MemberFile en alfresco a través del id de la Afiliación
        /// </summary>
        [OperationContract]
        bool UpdateGroupCode(string originIdentifier, string formattedMemberNumber, ServiceHeader serviceHeader);

    }
}
