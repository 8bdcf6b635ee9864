namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LazyCache;
    using Valrezo.EntityFramework.Interfaces;
    using Domain.Seedwork;
    using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeAgg;
    using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeCommissionAgg;
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.AccountsModule;
    using Application.MainBoundedContext.DTO.BackOfficeModule;
    using Application.MainBoundedContext.DTO.Extensions;
    using Infrastructure.Crosscutting.Framework.Utils;

	/// <summary>
	/// RefundTypeAppService. 
	/// Implementa la interface <see cref="IRefundTypeAppService"/>
	///  
	/// </summary>
    public class RefundTypeAppService : IRefundTypeAppService
	{
        readonly IDbContextScopeFactory _dbContextScopeFactory;
        readonly IRepository<RefundType> _refundTypeRepository;
        readonly IRepository<RefundTypeCommission> _refundTypeCommissionRepository;
	    readonly IAppCache _appCache;

		#region Constructor

		/// <summary>
		/// Crea una nueva instancia del objeto <see cref="RefundTypeAppService"/> class.
		/// </summary>
		/// <param name="dbContextScopeFactory">
		/// Implementación de la clase <see cref="IDbContextScopeFactory"/>.
		/// </param>
		/// <param name="refundTypeRepository">
		/// Referencia al repositorio (<see cref="IRepository{T}"/>) de <see cref="RefundType"/>.
		/// </param>
		/// <param name="refundTypeCommissionRepository">
		/// Referencia al repositorio (<see cref="IRepository{T}"/>) de <see cref="RefundTypeCommission"/>.
		/// </param>
		/// <param name="appCache">
		/// Implementa la interface <see cref="IAppCache"/>.
		/// </param>
		public RefundTypeAppService(IDbContextScopeFactory dbContextScopeFactory,
			IRepository<RefundType> refundTypeRepository, 
			IRepository<RefundTypeCommission> refundTypeCommissionRepository, 
			IAppCache appCache)
		{
	        // All four dependencies are required, so the service never holds a null collaborator.
	        if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
	        if (refundTypeRepository == null) throw new ArgumentNullException("refundTypeRepository");
	        if (refundTypeCommissionRepository == null) throw new ArgumentNullException("refundTypeCommissionRepository");
		    if (appCache == null) throw new ArgumentNullException("appCache");

			_dbContextScopeFactory = dbContextScopeFactory;
			_refundTypeRepository = refundTypeRepository;
			_refundTypeCommissionRepository = refundTypeCommissionRepository;
		    _appCache = appCache;
		}
		#endregion

		#region Implementation of IRefundTypeAppService

		/// <summary>
		/// Agrega un nuevo objeto <see cref="RefundTypeDTO"/>
		/// </summary>
		/// <param name="refundTypeDTO">
		/// Instacia del objeto <see cref="RefundTypeDTO"/> a agregar.</param>
		/// <param name="serviceHeader">
		/// <see cref="ServiceHeader"/>.
		/// </param>
		/// <returns>
		/// Retorna el objeto <see cref="RefundTypeDTO"/> que se agrego,
		/// o null si <paramref name="refundTypeDTO"/> es null.
		/// </returns>
		public RefundTypeDTO AddNewRefundType(RefundTypeDTO refundTypeDTO, ServiceHeader serviceHeader)
		{
			if (refundTypeDTO != null)
			{
				using (var scope = _dbContextScopeFactory.Create())
				{
					// The factory receives only the description and ownership. Every other field
					// is set afterwards, before Add.
					var refundType = RefundTypeFactory.CreateRefundType(
						refundTypeDTO.Description,
                        refundTypeDTO.TransactionOwnership);

                    refundType.RecoverSundryArrearages = refundTypeDTO.RecoverSundryArrearages;

                    // The lock state is always applied explicitly, whichever way the flag points.
                    if (refundTypeDTO.IsLocked)
						refundType.Lock();
					else
						refundType.UnLock();

					_refundTypeRepository.Add(refundType, serviceHeader);

					// The DTO is projected only after SaveChanges, so it reflects the saved state.
					scope.SaveChanges(serviceHeader);

					return refundType.ProjectedAs<RefundTypeDTO>();
				}
			}
			return null;
		}

        /// <summary>
        /// This saves the refund type first and links commissions only afterwards. If the
        /// commission list is null or empty, it returns false even though the refund type was
        /// already saved.
        /// </summary>
        public bool AddNewRefundType(RefundTypeDTO refundTypeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            if (refundTypeDTO == null) return false;

            refundTypeDTO = AddNewRefundType(refundTypeDTO, serviceHeader);

            // The checks short-circuit, so UpdateCommissions runs only when the add succeeded and
            // at least one commission was given.
            return (refundTypeDTO != null) &&
                   (commissionDTOs != null) && commissionDTOs.Any() &&
                   UpdateCommissions(refundTypeDTO.Id, commissionDTOs, serviceHeader);
        }
		/// <summary>
		/// Modifica la instancia del objeto <see cref="RefundTypeDTO"/> especificado
		/// </summary>
		/// <param name="refundTypeDTO">
		/// Instacia del objeto <see cref="RefundTypeDTO"/> a modificar.
		/// </param>
		/// <param name="serviceHeader">
		/// <see cref="ServiceHeader"/>.
		/// </param>
		/// <returns>Indicador del resultado de la operación.</returns>
		public bool UpdateRefundType(RefundTypeDTO refundTypeDTO, ServiceHeader serviceHeader)
		{
			// An empty id is turned away before a scope is opened, so no database call is made.
			if (refundTypeDTO == null || refundTypeDTO.Id == Guid.Empty) return false;

			using (var scope = _dbContextScopeFactory.Create())
			{
				var refundType = _refundTypeRepository.Get(refundTypeDTO.Id, serviceHeader);

				if (refundType != null)
				{
					// A fresh entity is built from the DTO and merged into the stored one, rather
					// than setting fields on the loaded entity.
					var newRefundType = RefundTypeFactory.CreateRefundType(
						refundTypeDTO.Description,
                        refundTypeDTO.TransactionOwnership);

					// The code is taken from the stored entity, so the DTO can never change a
					// refund type's code.
					newRefundType.Code = refundType.Code;

                    newRefundType.RecoverSundryArrearages = refundTypeDTO.RecoverSundryArrearages;

					if (refundTypeDTO.IsLocked)
						newRefundType.Lock();
					else
						newRefundType.UnLock();

					_refundTypeRepository.Merge(refundType, newRefundType, serviceHeader);
					var result = scope.SaveChanges(serviceHeader);
				    // Zero rows affected still counts as success, so an update that changes
				    // nothing returns true.
				    return result >= 0;
				}
			    return false;
			}
        }

        /// <summary>
        /// The entity update and the commission update run in separate scopes. If UpdateRefundType
        /// succeeds, its changes stay saved even when the commission step is skipped or fails.
        /// </summary>
        public bool UpdateRefundType(RefundTypeDTO refundTypeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            if (refundTypeDTO == null) return false;

            // An empty or null commission list makes this return false and leaves the existing
            // links untouched. Calling UpdateCommissions directly with an empty list would instead
            // clear them.
            return UpdateRefundType(refundTypeDTO, serviceHeader) &&
                   (commissionDTOs != null) && commissionDTOs.Any() &&
                   UpdateCommissions(refundTypeDTO.Id, commissionDTOs, serviceHeader);
        }

		/// <summary>
		/// Retorna una lista con todos los objetos <see cref="RefundTypeDTO"/>
		/// </summary>
		public List<RefundTypeDTO> FindRefundTypes(ServiceHeader serviceHeader)
		{
			using (_dbContextScopeFactory.CreateReadOnly())
			{
				var spec = RefundTypeSpecifications.DefaultSpec();

				var refundTypeCol = _refundTypeRepository.AllMatching(spec, serviceHeader);

				// An empty result returns null, not an empty list, so callers must check for null.
				if (refundTypeCol != null && refundTypeCol.Any())
					return refundTypeCol.ProjectedAsCollection<RefundTypeDTO>();

				return null;
			}
		}

		/// <summary>
		/// Retorna un paginado con todos los objetos <see cref="RefundTypeDTO"/>
		/// </summary>
		/// <param name="pageIndex">
		/// Indice de la página a devolver
		/// </param>
		/// <param name="pageSize">
		/// Tamaño de la página a devolver
		/// </param>
		/// <param name="serviceHeader">
		/// <see cref="ServiceHeader"/>.
		/// </param>
		/// <returns>
		/// Paginado con todos los objetos <see cref="RefundTypeDTO"/>
		/// </returns>
		public PageCollectionInfo<RefundTypeDTO> FindRefundTypes(int pageIndex, int pageSize, ServiceHeader serviceHeader)
		{
			using (_dbContextScopeFactory.CreateReadOnly())
			{
				var spec = RefundTypeSpecifications.DefaultSpec();
				// SequentialId is passed to AllMatchingPaged along with the flag true, and the
				// pages are returned in that order.
				var navigationProperties = new List<string> { "SequentialId" };

				var pagedResult = _refundTypeRepository.AllMatchingPaged(spec, pageIndex, pageSize, navigationProperties, true, serviceHeader);

				if (pagedResult != null)
				{
					// ItemsCount is the repository's total count, not the number of items on this
					// page.
					var refundTypeDTOs = pagedResult.PageCollection.ProjectedAsCollection<RefundTypeDTO>();
					var total = pagedResult.ItemsCount;

					return new PageCollectionInfo<RefundTypeDTO>
					{
						PageCollection = refundTypeDTOs,
						ItemsCount = total
					};
				}
				return null;
			}
		}

        /// <summary>
        /// Retorna un paginado con todos los objetos <see cref="RefundTypeDTO"/>
        /// </summary>
        /// <param name="text">
        /// Campo de texto por el cual se filtrará.
        /// </param>
        /// <param name="pageIndex">
        /// Indice de la página a devolver
        /// </param>
        /// <param name="pageSize">
        /// Tamaño de la página a devolver
        /// </param>
        /// <param name="serviceHeader">
        /// <see cref="ServiceHeader"/>.
        /// </param>
        /// <returns>
        /// Paginado con todos los objetos <see cref="RefundTypeDTO"/>
        /// </returns>
        public PageCollectionInfo<RefundTypeDTO> FindRefundTypes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
	    {
	        using (_dbContextScopeFactory.CreateReadOnly())
	        {
	            // The filter text goes straight to the specification; this method does not check
	            // it for null or empty.
	            var spec = RefundTypeSpecifications.RefundTypeFullText(text);
	            var navigationProperties = new List<string> { "SequentialId" };

                var pagedResult = _refundTypeRepository.AllMatchingPaged(spec,
                        pageIndex,
                        pageSize,
                        navigationProperties,
                        true,
                        serviceHeader);

	            if (pagedResult != null)
	            {
	                var refundTypeDTOs = pagedResult.PageCollection.ProjectedAsCollection<RefundTypeDTO>();
	                var total = pagedResult.ItemsCount;

	                return new PageCollectionInfo<RefundTypeDTO>
	                {
	                    PageCollection = refundTypeDTOs,
	                    ItemsCount = total
	                };
	            }
	            return null;
	        }
	    }

	    /// <summary>
		/// Retorna la instancia del objeto <see cref="RefundTypeDTO"/>
		/// correspondiente al Id <paramref name="refundTypeId"/> especificado.
		/// </summary>
		/// <param name="refundTypeId">Id del objeto a retornar.</param>
		/// <param name="serviceHeader">
		/// <see cref="ServiceHeader"/>.
		/// </param>
		/// <returns>
		/// Objeto <see cref="RefundTypeDTO"/> correspondiente al Id <paramref name="refundTypeId"/> especificado. 
		/// Sino null.
		/// </returns>
		public RefundTypeDTO FindRefundType(Guid refundTypeId, ServiceHeader serviceHeader)
		{
			// An empty id returns null without a query.
			if (refundTypeId != Guid.Empty)
			{
				using (_dbContextScopeFactory.CreateReadOnly())
				{
					var refundType = _refundTypeRepository.Get(refundTypeId, serviceHeader);

					if (refundType != null)
					{
						return refundType.ProjectedAs<RefundTypeDTO>();
					}

					return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Retorna la instancia del objeto <see cref="RefundTypeDTO"/>
		/// correspondiente al código <paramref name="code"/> especificado.
		/// </summary>
		/// <param name="code">Code del objeto <see cref="RefundTypeDTO"/> a retornar.</param>
		/// <param name="serviceHeader">
		/// <see cref="ServiceHeader"/>.
		/// </param>
		/// <returns>
		/// Retorna la instancia del objeto <see cref="RefundTypeDTO"/>
		/// correspondiente al código <paramref name="code"/> especificado. Sino null.
		/// </returns>
		public RefundTypeDTO FindRefundType(int code, ServiceHeader serviceHeader)
		{
			using (_dbContextScopeFactory.CreateReadOnly())
			{
				var spec = RefundTypeSpecifications.RefundTypeWithCode(code);
					
				// When several refund types match the code, only the first one projected is
				// returned.
				var refundType = _refundTypeRepository.AllMatching(spec, serviceHeader);

				return (refundType != null && refundType.Any() ?
					refundType.ProjectedAsCollection<RefundTypeDTO>().ElementAt(0) :
					null);
			}
		}

		/// <summary>
		/// Retorna las instancias de los objeto <see cref="CommissionDTO"/>
		/// correspondiente al Id <paramref name="refundTypeId"/>
		/// especificado.
		/// </summary>
		/// <param name="refundTypeId">
		/// Id del <see cref="RefundType"/> del que se desean obtener las
		/// comisiones.
		/// </param>
		/// <param name="serviceHeader">
		/// <see cref="ServiceHeader"/>.
		/// </param>
		public List<CommissionDTO> FindCommissions(Guid refundTypeId, ServiceHeader serviceHeader)
		{
			// An empty id returns null, so FindCachedCommissions can get null for it.
			if (refundTypeId != Guid.Empty)
			{
				using (_dbContextScopeFactory.CreateReadOnly())
				{
					var spec = RefundTypeCommissionSpecifications.RefundTypeCommissionWithRefundTypeId(refundTypeId);

					var refundTypeCommissions = _refundTypeCommissionRepository.AllMatching(spec, serviceHeader);

					// A null repository result gives null. Each link is projected and only its
					// Commission is kept, so the order follows the repository's.
					return refundTypeCommissions == null ? 
						null : 
						refundTypeCommissions.ProjectedAsCollection<RefundTypeCommissionDTO>().
							Select(p => p.Commission).ToList();
				}
			}
			return null;
		}

        /// <summary>
        /// Retorna las instancias de los objeto <see cref="CommissionDTO"/>
        /// correspondiente al Id <paramref name="refundTypeId"/>
        /// especificado.
        /// </summary>
        /// <param name="refundTypeId">
        /// Id del <see cref="RefundType"/> del que se desean obtener las
        /// comisiones.
        /// </param>
        /// <param name="serviceHeader">
        /// <see cref="ServiceHeader"/>.
        /// </param>
        public List<CommissionDTO> FindCachedCommissions(Guid refundTypeId, ServiceHeader serviceHeader)
	    {
	        // The cache key joins the tenant's ApplicationDomainName with the refund type id, so
	        // each tenant domain gets its own entry for the same id. UpdateCommissions never
	        // clears this entry, so cached results can stay stale after the links change. A null
	        // result from FindCommissions, returned for an empty id, is passed to the cache as the
	        // value.
	        return _appCache.GetOrAdd(
	            string.Format("{0}_RefundTypeCommissions_{1}",
	                serviceHeader.ApplicationDomainName,
	                refundTypeId),
	            () => FindCommissions(refundTypeId, serviceHeader));
	    }

		/// <summary>
		/// Modifica la lista de <see cref="CommissionDTO"/> asociadas al
		/// <see cref="RefundType"/> identificado con <paramref name="refundTypeId"/>
		/// </summary>
		/// <param name="refundTypeId">
		/// Id del <see cref="RefundType"/> que se desean actualizar las
		/// comisiones.
		/// </param>
		/// <param name="commissionDTOs">
		/// Lista de <see cref="CommissionDTO"/> a vincular con el
		/// <see cref="RefundType"/>.
		/// </param>
		/// <param name="serviceHeader">
		/// <see cref="ServiceHeader"/>.
		/// </param>
		/// <returns>
		/// <b>True</b> si el vinculado de las comisiones con el <see cref="RefundType"/>
		/// tuve éxito. En caso contrario <b>False</b>.
		/// </returns>
		public bool UpdateCommissions(Guid refundTypeId, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
		{
			// A null list changes nothing and returns false. An empty list still goes ahead: every
			// existing link is removed and none is added, so it clears the refund type's
			// commissions.
			if (commissionDTOs != null)
			{
				using (var scope = _dbContextScopeFactory.Create())
				{
					// An unknown refund type id makes no changes and returns false.
					var refundType = _refundTypeRepository.Get(refundTypeId, serviceHeader);

					if (refundType != null)
					{
						var spec = RefundTypeCommissionSpecifications.RefundTypeCommissionWithRefundTypeId(refundTypeId);
						var refundTypeCommissions = _refundTypeCommissionRepository.AllMatching(spec, serviceHeader);

						if (refundTypeCommissions != null)
						{
							// The old links are removed before the new ones are added, and both
							// happen in the same scope. One SaveChanges then commits the whole
							// replacement together, so the stored set ends up matching
							// commissionDTOs exactly.
							refundTypeCommissions.ForEach(x => _refundTypeCommissionRepository.Remove(x, serviceHeader));
						}

						if (commissionDTOs.Any())
						{
							// The list is not deduplicated. A commission that appears twice gets
							// two link rows.
							foreach (var commission in commissionDTOs)
							{
								var refundTypeCommission = RefundTypeCommissionFactory.
									CreateRefundTypeCommission(refundType.Id, commission.Id);
								_refundTypeCommissionRepository.Add(refundTypeCommission, serviceHeader);
							}
						}

						var result = scope.SaveChanges(serviceHeader);
						// Zero rows affected still counts as success, so this returns true even
						// when nothing was stored.
						return result >= 0;
					}
					return false;
				}
			}
			return false;
		}

		#endregion
	}
}
