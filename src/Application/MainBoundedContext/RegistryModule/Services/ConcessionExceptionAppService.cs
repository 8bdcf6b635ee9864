/*
 * Validates, stores and queries concession exemptions, each tied to one credit type, and the
 * per-customer entries filed under them. Each write projects its DTO to a binding model, validates
 * it, opens a unit-of-work scope from the factory, queues changes on the repositories and commits
 * them with one save on that scope. Reads open read-only scopes and have the repositories project
 * straight to DTOs. The overloads that take an entry list first save the exemption in its own
 * scope, then call the collection method, which deletes every entry of the exemption and recreates
 * them from the list in a second scope with its own save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.RegistryModule.Aggregates.ConcessionExceptionAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.ConcessionExceptionEntryAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.RegistryModule.Services
{
	/// <summary>
	/// ConcessionException Bounded Context Application Service Implementation
	/// </summary>
	public class ConcessionExceptionAppService : IConcessionExceptionAppService
	{
		/// <summary>
		/// Each public method creates its own scope from this factory; changes added to the
		/// repositories below are committed only when that scope is saved.
		/// </summary>
		readonly IDbContextScopeFactory _dbContextScopeFactory;
		readonly IRepository<ConcessionException> _concessionExceptionRepository;
		readonly IRepository<ConcessionExceptionEntry> _concessionExceptionEntryRepository;

		/// <summary>
		/// Each dependency is checked before any field is set, so a null throws
		/// ArgumentNullException naming the parameter and no half-built service exists.
		/// </summary>
		public ConcessionExceptionAppService(IDbContextScopeFactory dbContextScopeFactory, 
			IRepository<ConcessionException> concessionExceptionRepository, 
			IRepository<ConcessionExceptionEntry> concessionExceptionEntryRepository)
		{
			if (dbContextScopeFactory == null)
				throw new ArgumentNullException("dbContextScopeFactory");

			if (concessionExceptionRepository == null)
				throw new ArgumentNullException("concessionExceptionRepository");

			if (concessionExceptionEntryRepository == null)
				throw new ArgumentNullException("concessionExceptionEntryRepository");

			_dbContextScopeFactory = dbContextScopeFactory;
			_concessionExceptionRepository = concessionExceptionRepository;
				_concessionExceptionEntryRepository = concessionExceptionEntryRepository;
		}

		#region IConcessionExceptionAppService Members  

		/// <summary>
		/// Validation errors are joined with newlines into one InvalidOperationException before any
		/// scope is opened, so invalid input never reaches the database.
		/// </summary>
		public async Task<ConcessionExceptionDTO> AddNewConcessionExceptionAsync(ConcessionExceptionDTO concessionExceptionDTO, 
			ServiceHeader serviceHeader)
		{
			var concessionExceptionBindingModel = concessionExceptionDTO.ProjectedAs<ConcessionExceptionBindingModel>();
			concessionExceptionBindingModel.ValidateAll();
			if (concessionExceptionBindingModel.HasErrors)
			{
				throw new InvalidOperationException(
					string.Join(Environment.NewLine, concessionExceptionBindingModel.ErrorMessages));
			}

			using (var dbContextScope = _dbContextScopeFactory.Create())
			{
				// Credit types are unique among exemptions: if any stored exemption already has
				// this CreditTypeId, the add is refused before anything is queued.
				var specification = ConcessionExceptionSpecifications.ConcessionExceptionWithCreditTypeId(
					concessionExceptionDTO.CreditTypeId);
				var existingConcessionExceptionByCreditTypeIdList =
					await _concessionExceptionRepository.AllMatchingAsync(specification, serviceHeader);
				if (existingConcessionExceptionByCreditTypeIdList != null && 
				    existingConcessionExceptionByCreditTypeIdList.Any())
				{
					throw new InvalidOperationException("Sorry, but the selected credit type already exists as an exemption!");
				}

				// Only CreditTypeId and Description reach the factory; any other DTO field,
				// including Id, is not passed on.
				var newConcessionException =
					ConcessionExceptionFactory.CreateConcessionException(concessionExceptionDTO.CreditTypeId,
						concessionExceptionDTO.Description);

				_concessionExceptionRepository.Add(newConcessionException, serviceHeader);

				var result = await dbContextScope.SaveChangesAsync(serviceHeader);

				// Returns null when the save reports no rows written; the overload at 82 treats
				// that null as a failed add and skips the entries.
				return result > 0 ? newConcessionException.ProjectedAs<ConcessionExceptionDTO>() : null;
			}
		}

		/// <summary>
		/// The entries are tied to the Id of the DTO returned by the add, not the caller's. For
		/// example, if the add returns null, no entries are written and null is returned.
		/// </summary>
		public async Task<ConcessionExceptionDTO> AddNewConcessionExceptionAsync(ConcessionExceptionDTO concessionExceptionDTO, 
			List<ConcessionExceptionEntryDTO> concessionExceptionEntryDTOs, 
			ServiceHeader serviceHeader)
		{
			concessionExceptionDTO = await this.AddNewConcessionExceptionAsync(concessionExceptionDTO, serviceHeader);
			if (concessionExceptionDTO != null &&
				concessionExceptionEntryDTOs != null && concessionExceptionEntryDTOs.Any())
			{
				await this.UpdateConcessionExceptionEntryCollectionAsync(concessionExceptionDTO.Id, 
					concessionExceptionEntryDTOs, serviceHeader);
			}

			return concessionExceptionDTO;
		}

		/// <summary>
		/// Returns false without saving when no exemption has the DTO's Id; validation failures
		/// throw as in the add.
		/// </summary>
		public async Task<bool> UpdateConcessionExceptionAsync(ConcessionExceptionDTO concessionExceptionDTO, 
			ServiceHeader serviceHeader)
		{
			var concessionExceptionBindingModel = concessionExceptionDTO.ProjectedAs<ConcessionExceptionBindingModel>();
			concessionExceptionBindingModel.ValidateAll();
			if (concessionExceptionBindingModel.HasErrors)
			{
				throw new InvalidOperationException(
					string.Join(Environment.NewLine, concessionExceptionBindingModel.ErrorMessages));
			}

			using (var dbContextScope = _dbContextScopeFactory.Create())
			{
				var persisted = await _concessionExceptionRepository.GetAsync(concessionExceptionDTO.Id, serviceHeader);
				if (persisted != null)
				{
					// A fresh entity is built from the DTO and merged onto the tracked one, so
					// only CreditTypeId and Description are applied to the stored exemption.
					var concessionException =
						ConcessionExceptionFactory.CreateConcessionException(concessionExceptionDTO.CreditTypeId,
							concessionExceptionDTO.Description);

					_concessionExceptionRepository.Merge(persisted, concessionException, serviceHeader);

					var result = await dbContextScope.SaveChangesAsync(serviceHeader);

					// True only when the save reports rows written, so an update that changes
					// nothing comes back false.
					return result > 0;
				}

				return false;
			}
		}

		public async Task<bool> UpdateConcessionExceptionAsync(ConcessionExceptionDTO concessionExceptionDTO, 
			List<ConcessionExceptionEntryDTO> concessionExceptionEntryDTOs, 
			ServiceHeader serviceHeader)
		{
			// Entries are replaced whenever the exemption exists, even if its own save changed no rows.
			// A null or empty entry list leaves the existing entries untouched.
			var result = await this.UpdateConcessionExceptionAsync(concessionExceptionDTO, serviceHeader);
			// The lookup runs only when the update returned false, to tell "unchanged" from
			// "missing". Example: the update saves nothing and returns false, the lookup finds the
			// exemption, the entries are replaced, and result becomes the collection method's
			// true.
			if (concessionExceptionEntryDTOs != null && concessionExceptionEntryDTOs.Any() &&
			    (result || await this.FindConcessionExceptionAsync(concessionExceptionDTO.Id, serviceHeader) != null))
			{
				result = await this.UpdateConcessionExceptionEntryCollectionAsync(concessionExceptionDTO.Id,
					concessionExceptionEntryDTOs, serviceHeader);
			}

			return result;
		}

		/// <summary>
		/// Adds one entry after validation; a customer may appear at most once per exemption,
		/// checked by a count of matching entries.
		/// </summary>
		public async Task<ConcessionExceptionEntryDTO> AddNewConcessionExceptionEntryAsync(ConcessionExceptionEntryDTO concessionExceptionEntryDTO, 
			ServiceHeader serviceHeader)
		{
			var concessionExceptionEntryBindingModel = concessionExceptionEntryDTO.ProjectedAs<ConcessionExceptionEntryBindingModel>();
			concessionExceptionEntryBindingModel.ValidateAll();
			if (concessionExceptionEntryBindingModel.HasErrors)
			{
				throw new InvalidOperationException(
					string.Join(Environment.NewLine, concessionExceptionEntryBindingModel.ErrorMessages));
			}

			using (var dbContextScope = _dbContextScopeFactory.Create())
			{
				// Customer is already linked to exemption!
				if (await this._concessionExceptionEntryRepository.AllMatchingCountAsync(
					ConcessionExceptionEntrySpecifications.ConcessionExceptionEntryWithCustomerIdAndConcessionExceptionId(
						concessionExceptionEntryDTO.CustomerId, 
						concessionExceptionEntryDTO.ConcessionExceptionId), 
					serviceHeader) > 0)
				{
					throw new InvalidOperationException("Sorry, but the selected customer is already linked to exemption!");
				}

				// The concession type enum is passed to Charge as its int value, together with the
				// percentage and the fixed amount.
				var charge = new Charge((int)concessionExceptionEntryDTO.ConcessionType, 
					concessionExceptionEntryDTO.ConcessionPercentage, 
					concessionExceptionEntryDTO.ConcessionFixedAmount);
				var concessionExceptionEntry =
					ConcessionExceptionEntryFactory.CreateConcessionExceptionEntry(
						concessionExceptionEntryDTO.ConcessionExceptionId,
						concessionExceptionEntryDTO.CustomerId,
						charge,
						concessionExceptionEntryDTO.Remarks);

				_concessionExceptionEntryRepository.Add(concessionExceptionEntry, serviceHeader);

				var result = await dbContextScope.SaveChangesAsync(serviceHeader);

				// Returns null when the save writes no rows, mirroring the exemption add.
				return result > 0 ? concessionExceptionEntry.ProjectedAs<ConcessionExceptionEntryDTO>() : null;
			}
		}

		/// <summary>
		/// Removes the listed entries in one save. Entries with an empty Id or an Id that is not
		/// found are skipped; a null list throws when the loop enumerates it.
		/// </summary>
		public async Task<bool> RemoveConcessionExceptionEntriesAsync(List<ConcessionExceptionEntryDTO> concessionExceptionEntryDTOs, 
			ServiceHeader serviceHeader)
		{
			using (var dbContextScope = _dbContextScopeFactory.Create())
			{
				foreach (var concessionExceptionEntryDTO in concessionExceptionEntryDTOs)
				{
					var id = concessionExceptionEntryDTO.Id;
					if (id != Guid.Empty)
					{
						var concessionExceptionEntry =
							await _concessionExceptionEntryRepository.GetAsync(concessionExceptionEntryDTO.Id, serviceHeader);
						if (concessionExceptionEntry != null)
						{
							_concessionExceptionEntryRepository.Remove(concessionExceptionEntry, serviceHeader);
						}
					}
				}

				// True only when at least one row was deleted, so a list of only empty or unknown
				// Ids returns false.
				var result = await dbContextScope.SaveChangesAsync(serviceHeader);

				return result > 0;
			}
		}

		/// <summary>
		/// Replaces the whole entry set of an exemption: every existing entry is deleted and each
		/// DTO in the list is added as a new entry, all in one save.
		/// </summary>
		public async Task<bool> UpdateConcessionExceptionEntryCollectionAsync(Guid concessionExceptionId, 
			List<ConcessionExceptionEntryDTO> concessionExceptionEntryCollection, 
			ServiceHeader serviceHeader)
		{
			using (var dbContextScope = this._dbContextScopeFactory.Create())
			{
				var persisted = await this._concessionExceptionRepository.GetAsync(concessionExceptionId, serviceHeader);
				if (persisted != null)
				{
					// The existing entries arrive as DTOs from the read-only finder, so each is
					// loaded again by Id to get an entity the repository can remove.
					var concessionExceptionEntryIdList =
						await this.FindConcessionExceptionEntriesByConcessionExceptionIdAsync(
							persisted.Id, serviceHeader);
					if (concessionExceptionEntryIdList != null && concessionExceptionEntryIdList.Any())
					{
						foreach (var concessionExceptionEntryDTO in concessionExceptionEntryIdList)
						{
							var concessionExceptionEntry =
								await this._concessionExceptionEntryRepository.GetAsync(concessionExceptionEntryDTO.Id, serviceHeader);
							if (concessionExceptionEntry != null)
							{
								this._concessionExceptionEntryRepository.Remove(concessionExceptionEntry, serviceHeader);
							}
						}
					}

					// The list is used without a null check here; both callers in this class check
					// for null and empty before calling.
					if (concessionExceptionEntryCollection.Any())
					{
						foreach (var concessionExceptionEntryDTO in concessionExceptionEntryCollection)
						{
							var charge = new Charge((int)concessionExceptionEntryDTO.ConcessionType, 
								concessionExceptionEntryDTO.ConcessionPercentage, 
								concessionExceptionEntryDTO.ConcessionFixedAmount);
							// New entries always take the loaded exemption's Id, so each DTO's own
							// ConcessionExceptionId and Id are ignored, and no duplicate-customer
							// check is made here.
							var concessionExceptionEntry =
								ConcessionExceptionEntryFactory.CreateConcessionExceptionEntry(persisted.Id, 
									concessionExceptionEntryDTO.CustomerId,
									charge,
									concessionExceptionEntryDTO.Remarks);
							this._concessionExceptionEntryRepository.Add(concessionExceptionEntry, serviceHeader);
						}
					}
				}

				// The save is synchronous, and the test is >= 0, so a save that writes nothing, as
				// when the exemption is not found, still returns true.
				var result = dbContextScope.SaveChanges(serviceHeader);

				return result >= 0;
			}
		}

		public async Task<List<ConcessionExceptionDTO>> FindConcessionExceptionsAsync(ServiceHeader serviceHeader)
		{
#pragma warning disable 1998
			// The repository maps entities to DTOs itself, so this overload returns all exemptions
			// without loading tracked entities.
			using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
			{
				return await _concessionExceptionRepository.GetAllAsync<ConcessionExceptionDTO>(serviceHeader);
			}
#pragma warning restore 1998
		}

		public async Task<PageCollectionInfo<ConcessionExceptionDTO>> FindConcessionExceptionsAsync(string text, 
			int pageIndex, 
			int pageSize, 
			ServiceHeader serviceHeader)
		{
#pragma warning disable 1998
			using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
			{
				// The full-text filter is applied first, and the matches are then paged in
				// SequentialId order.
				var filterSpecification = ConcessionExceptionSpecifications.ConcessionExceptionFullText(text);

				var orderings = new List<string>() { "SequentialId" };
				
				return await _concessionExceptionRepository.AllMatchingPagedAsync<ConcessionExceptionDTO>(filterSpecification,
					pageIndex, pageSize, orderings, true, serviceHeader);
			}
#pragma warning restore 1998
		}

		public async Task<ConcessionExceptionDTO> FindConcessionExceptionAsync(Guid concessionExceptionId, 
			ServiceHeader serviceHeader)
		{
#pragma warning disable 1998
			using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
			{
				// Returns whatever the repository gives for an unknown Id; the update overload at
				// 135 relies on comparing this result with null.
				return await _concessionExceptionRepository.GetAsync<ConcessionExceptionDTO>(concessionExceptionId, serviceHeader);
			}
#pragma warning restore 1998
		}

		public async Task<List<ConcessionExceptionEntryDTO>> FindConcessionExceptionEntriesByConcessionExceptionIdAsync(Guid concessionExceptionId,
			ServiceHeader serviceHeader)
		{
#pragma warning disable 1998
			using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
			{
				// The unpaged overload fixes the text to empty and the filter to this constant;
				// the paged overload at 314 takes both from the caller. The collection method at
				// 211 uses this overload to find the entries it deletes.
				const int CUSTOMER_NAME_FILTER = 23;
				var specification = ConcessionExceptionEntrySpecifications.ConcessionExceptionEntryWithConcessionExceptionId(
					concessionExceptionId, string.Empty, CUSTOMER_NAME_FILTER);

				return await _concessionExceptionEntryRepository.AllMatchingAsync<ConcessionExceptionEntryDTO>(specification, 
					serviceHeader);
			}
#pragma warning restore 1998
		}

		public async Task<PageCollectionInfo<ConcessionExceptionEntryDTO>> FindConcessionExceptionEntriesByConcessionExceptionIdAsync(Guid concessionExceptionId, 
			string text, 
			int customerFilter, 
			int pageIndex, 
			int pageSize, 
			ServiceHeader serviceHeader)
		{
#pragma warning disable 1998
			using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
			{
				var specification = ConcessionExceptionEntrySpecifications.ConcessionExceptionEntryWithConcessionExceptionId(
					concessionExceptionId, text, customerFilter);

				// Paging is ordered by SequentialId, as in the exemption search.
				var orderings = new List<string> { "SequentialId" };

				return await _concessionExceptionEntryRepository.AllMatchingPagedAsync<ConcessionExceptionEntryDTO>(specification,
					pageIndex, pageSize, orderings, true, serviceHeader);
			}
#pragma warning restore 1998
		}

		public async Task<List<ConcessionExceptionEntryDTO>> FindConcessionExceptionEntriesByCustomerIdAsync(Guid customerId, ServiceHeader serviceHeader)
		{
#pragma warning disable 1998
			using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
			{
				// Matches entries by customer across all exemptions.
				var specification = ConcessionExceptionEntrySpecifications.ConcessionExceptionEntryWithCustomerId(customerId);

				return await _concessionExceptionEntryRepository.AllMatchingAsync<ConcessionExceptionEntryDTO>(specification,
					serviceHeader);
			}
#pragma warning restore 1998
		}

		/// <summary>
		/// Unlike the other finders this one is synchronous and returns its list directly,
		/// filtering entries by both the customer and the exemption's credit type.
		/// </summary>
		public List<ConcessionExceptionEntryDTO> FindConcessionExceptionEntriesByCustomerIdAndCreditTypeId(Guid customerId, 
			Guid creditTypeId, 
			ServiceHeader serviceHeader)
		{
			using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
			{
				var specification = ConcessionExceptionEntrySpecifications.ConcessionExceptionEntryWithCustomerIdAndCreditTypeId(
					customerId, creditTypeId);

				return _concessionExceptionEntryRepository.AllMatching<ConcessionExceptionEntryDTO>(specification,
					serviceHeader);
			}
		}

		#endregion
    }
}
