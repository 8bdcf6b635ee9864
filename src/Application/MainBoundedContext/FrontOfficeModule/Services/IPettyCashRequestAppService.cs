using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public interface IPettyCashRequestAppService
    {
        /// <summary>
        /// Agrega una nueva solicitud de caja menor o de entrega de efectivo
        /// </summary>
        /// <param name="pettyCashRequestDTO">Datos de la solicitud a agregar</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>La solicitud agregada</returns>
        PettyCashRequestDTO AddNewPettyCashRequest(PettyCashRequestDTO pettyCashRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Autoriza una solicitud de caja menor o de entrega de efectivo
        /// </summary>
        /// <param name="pettyCashRequestDTO">Datos de la solicitud a autorizar</param>
        /// <param name="pettyCashTransactionAuthOption">Opción de aprobación</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>True si se autorizó la solicitud o false en caso contrario</returns>
        bool AuthorizePettyCashRequest(PettyCashRequestDTO pettyCashRequestDTO, int pettyCashTransactionAuthOption, ServiceHeader serviceHeader);
        
        /// <summary>
        /// Autoriza un listado de solicitudes de caja menor o de entrega de efectivo
        /// </summary>
        /// <param name="pettyCashRequestDTOs">Listado de solicitudes de caja menor o de entrega de efectivo</param>
        /// <param name="pettyCashTransactionAuthOption">Opción de aprobación</param>
        /// <param name="authorizationRemarks">Observaciones de autorización</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>True si se autorizó la solicitud o false en caso contrario</returns>
        bool AuthorizePettyCashRequests(List<PettyCashRequestDTO> pettyCashRequestDTOs, int pettyCashTransactionAuthOption, string authorizationRemarks, ServiceHeader serviceHeader);

        /// <summary>
        /// Imputar el pago de una solicitud de caja menor si tiene una transacción en la solicitud
        /// </summary>
        /// <param name="pettyCashRequestDTO">Datos de la solicitud por imputar</param>
        /// <param name="transactionModel">Transacción de la solicitud de caja menor</param>
        /// <param name="tariffs">Tarifas de la liquidación</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Media con los datos de respuesta del servicio</returns>
        MediaDTO PaySundryPettyCashRequest(PettyCashRequestDTO pettyCashRequestDTO, TransactionModel transactionModel, List<TariffWrapper> tariffs, ServiceHeader serviceHeader);
        
        /// <summary>
        /// Obtiene un listado de solicitudes de caja menor o de entrega de efectivo
        /// </summary>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Listado de solicitudes</returns>
        List<PettyCashRequestDTO> FindPettyCashRequests(ServiceHeader serviceHeader);
        
        /// <summary>
        /// Obtiene un listado de paginado de solicitudes de caja menor o de entrega de efectivo
        /// </summary>
        /// <param name="startDate">Fecha inicial de la consulta</param>
        /// <param name="endDate">Fecha final de la consulta</param>
        /// <param name="status">Estado de la solicitud</param>
        /// <param name="text">Texto abierto de búsqueda</param>
        /// <param name="pageIndex">Página desde la que se van a buscar los datos</param>
        /// <param name="pageSize">Tamaño de la página</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Listado de solicitudes</returns>
        PageCollectionInfo<PettyCashRequestDTO> FindPettyCashRequests(DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Obtiene un listado paginado de solicitudes de caja menor o de entrega de efectivo
        /// </summary>
        /// <param name="branchIds">Listado de ids de las sucursales</param>
        /// <param name="startDate">Fecha inicial de la consulta</param>
        /// <param name="endDate">Fecha final de la consulta</param>
        /// <param name="status">Estado de la solicitud</param>
        /// <param name="text">Texto abierto de búsqueda</param>
        /// <param name="pageIndex">Página desde la que se van a buscar los datos</param>
        /// <param name="pageSize">Tamaño de la página</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Listado de solicitudes</returns>
        PageCollectionInfo<PettyCashRequestDTO> FindPettyCashRequests(List<Guid> branchIds, DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Obtiene un listado paginado de solicitudes de caja menor o de entrega de efectivo
        /// </summary>
        /// <param name="branchId">Id de la sucursal</param>
        /// <param name="startDate">Fecha inicial de la consulta</param>
        /// <param name="endDate">Fecha final de la consulta</param>
        /// <param name="status">Estado de la solicitud</param>
        /// <param name="text">Texto abierto de búsqueda</param>
        /// <param name="pageIndex">Página desde la que se van a buscar los datos</param>
        /// <param name="pageSize">Tamaño de la página</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Listado de solicitudes</returns>
        PageCollectionInfo<PettyCashRequestDTO> FindPettyCashRequests(Guid branchId, DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        
        /// <summary>
        /// Buscar una solicitud de caja menor o de entrega de efectivo
        /// </summary>
        /// <param name="pettyCashRequestId">Id de la solicitud por buscar</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Datos de la solicitud</returns>
        PettyCashRequestDTO FindPettyCashRequest(Guid pettyCashRequestId, ServiceHeader serviceHeader);

        /// <summary>
        /// Obtiene un listado de comisiones de la solicitud de caja menor de pago por dispersión o de dispersión
        /// </summary>
        /// <param name="pettyCashRequestId">Id de la solicitud de caja menor</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Listado de comisiones</returns>
        List<CommissionDTO> FindCommissions(Guid pettyCashRequestId, ServiceHeader serviceHeader);

        /// <summary>
        /// Actualiza las comisiones de la solicitud de caja menor de pago por dispersión o de dispersión
        /// </summary>
        /// <param name="pettyCashRequestId">Id de la solicitud de caja menor</param>
        /// <param name="commissions">Listado de comisiones de la solicitud de caja menor</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>True si se actualizaron las comisiones o false en caso contrario</returns>
        bool UpdateCommissions(Guid pettyCashRequestId, List<CommissionDTO> commissions, ServiceHeader serviceHeader);
    }
}
