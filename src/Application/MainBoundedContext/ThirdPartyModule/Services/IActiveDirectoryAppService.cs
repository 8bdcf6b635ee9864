using System.ServiceModel;
using Infrastructure.Crosscutting.Framework.Utils;

using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ThirdPartyModule;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    /// <summary>
    /// Servicio de la Capa de Aplicación, que implementa la interfaz IActiveDirectoryAppService y actúa como Fachada de negocio.
    /// </summary>
    [ServiceContract]
    public interface IActiveDirectoryAppService
    {
        /// <summary>
        /// Autentica las credenciales de un usuario a través del protocolo LDAP
        /// </summary>
        /// <param name="userName">Nombre del Usuario</param>
        /// <param name="password">Contraseña del usuario</param>
        /// <param name="serviceHeader">Información de la petición al servicio</param>
        [OperationContract]
        bool AuthenticateUser(string userName, string password, ServiceHeader serviceHeader);

        /// <summary>
        ///  Buscar Principals( usuarios o Grupos) en el Active Directory a través de un texto proporcionado
        /// <param name="text">Texto a buscar</param> 
        /// </summary>
        /// <param name="pageIndex">Indice de la página</param>
        /// <param name="pageSize">Tamaño de página</param>
        /// <param name="serviceHeader">Información de la petición al servicio</param>
        [OperationContract]
        PageCollectionInfo<ActiveDirectoryPrincipalDTO> FindActiveDirectoryPrincipals(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
