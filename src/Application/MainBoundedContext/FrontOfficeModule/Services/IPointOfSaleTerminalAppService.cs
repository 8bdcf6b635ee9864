using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// Contract for point-of-sale terminals. Adding returns the stored DTO, while updating returns
    /// only a bool. Callers that need the values after an update must fetch them again with
    /// FindPointOfSaleTerminal. FindPointOfSaleTerminals has an unpaged form, a paged form and a
    /// paged form with free-text search. FindPointOfSaleTerminalsByUniqueIdentifier returns a plain
    /// List with no pageIndex or pageSize, so pageSize never limits its result size. Every
    /// operation takes a ServiceHeader as its last argument.
    /// </summary>
    public interface IPointOfSaleTerminalAppService
    {
        /// <summary>
        /// Agrega una terminal punto de venta
        /// </summary>
        /// <param name="pointOfSaleTerminalDTO">Datos de la terminal punto de venta</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>La terminal punto de venta agregada</returns>
        PointOfSaleTerminalDTO AddNewPointOfSaleTerminal(PointOfSaleTerminalDTO pointOfSaleTerminalDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Actualiza una terminal punto de venta
        /// </summary>
        /// <param name="pointOfSaleTerminalDTO">Datos de la terminal punto de venta</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>True si se actualizó la terminal punto de venta o false en caso contrario</returns>
        bool UpdatePointOfSaleTerminal(PointOfSaleTerminalDTO pointOfSaleTerminalDTO, ServiceHeader serviceHeader);
        
        /// <summary>
        /// Obtiene un listado de terminales punto de venta
        /// </summary>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Listado de las terminales</returns>
        List<PointOfSaleTerminalDTO> FindPointOfSaleTerminals(ServiceHeader serviceHeader);

        /// <summary>
        /// Obtiene un listado paginado de terminales punto de venta
        /// </summary>
        /// <param name="pageIndex">Página desde la que se van a buscar los datos</param>
        /// <param name="pageSize">Tamaño de la página</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Listado de las terminales</returns>
        PageCollectionInfo<PointOfSaleTerminalDTO> FindPointOfSaleTerminals(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Obtiene un listado paginado de terminales punto de venta
        /// </summary>
        /// <param name="text">Texto abierto de búsqueda</param>
        /// <param name="pageIndex">Página desde la que se van a buscar los datos</param>
        /// <param name="pageSize">Tamaño de la página</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Listado de las terminales</returns>
        PageCollectionInfo<PointOfSaleTerminalDTO> FindPointOfSaleTerminals(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        
        /// <summary>
        /// Obtiene un listado de terminales punto de venta por identificador único
        /// </summary>
        /// <param name="uniqueIdentifier">Letras y caracteres a buscar en el identificador único</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Listado de las terminales</returns>
        List<PointOfSaleTerminalDTO> FindPointOfSaleTerminalsByUniqueIdentifier(string uniqueIdentifier, ServiceHeader serviceHeader);

        /// <summary>
        /// Buscar una terminal punto de venta
        /// </summary>
        /// <param name="pointOfSaleTerminalId">Id de la terminal punto de venta</param>
        /// <param name="serviceHeader">Cabecera de servicio (usada si el servicio es SOA)</param>
        /// <returns>Datos de la terminal punto de venta</returns>
        PointOfSaleTerminalDTO FindPointOfSaleTerminal(Guid pointOfSaleTerminalId, ServiceHeader serviceHeader);
    }
}
