/*
 * Defines how callers reach one aggregate type: adding, removing and merging changes, loading by
 * Id, listing all, filtering by a specification, counting, paging, random sampling, and raw SQL.
 * Every method except Pluralize takes a ServiceHeader, which carries the caller's user and domain
 * names. Query methods take an ISpecification whose SatisfiedBy gives the predicate, so
 * specifications built by the aggregates' helpers and joined with & or | can be passed in
 * directly. The includes arrays name navigation properties to load along with the entities, such
 * as VehiclePersonnel's Customer and Vehicle.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.Seedwork
{
    /// <summary>
    /// Repository of one aggregate type, working in the ambient DbContextScope.
    /// </summary>
    public interface IRepository<TEntity> where TEntity : Entity
    {
        void Add(TEntity item, ServiceHeader serviceHeader);

        void Remove(TEntity item, ServiceHeader serviceHeader);

        /// <summary>
        /// The caller supplies both the stored instance and the changed instance of the same
        /// entity.
        /// </summary>
        void Merge(TEntity persisted, TEntity current, ServiceHeader serviceHeader);

        /// <summary>
        /// Includes are lambdas such as x =&gt; x.Customer that name related entities to load
        /// alongside.
        /// </summary>
        TEntity Get(Guid id, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes);

        Task<TEntity> GetAsync(Guid id, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes);

        /// <summary>
        /// Projection variants return TProjection instead of TEntity; the class, new() constraint
        /// lets the implementation create instances of it.
        /// </summary>
        TProjection Get<TProjection>(Guid id, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new();

        Task<TProjection> GetAsync<TProjection>(Guid id, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new();

        List<TEntity> GetAll(ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes);

        Task<List<TEntity>> GetAllAsync(ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes);

        List<TProjection> GetAll<TProjection>(ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new();

        Task<List<TProjection>> GetAllAsync<TProjection>(ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new();

        /// <summary>
        /// Returns the entities that the specification's predicate accepts; a TrueSpecification
        /// accepts all of them.
        /// </summary>
        List<TEntity> AllMatching(ISpecification<TEntity> specification, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes);

        Task<List<TEntity>> AllMatchingAsync(ISpecification<TEntity> specification, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes);

        List<TProjection> AllMatching<TProjection>(ISpecification<TEntity> specification, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new();

        Task<List<TProjection>> AllMatchingAsync<TProjection>(ISpecification<TEntity> specification, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new();

        /// <summary>
        /// Counting takes no includes, since no entities come back.
        /// </summary>
        int AllMatchingCount(ISpecification<TEntity> specification, ServiceHeader serviceHeader);

        Task<int> AllMatchingCountAsync(ISpecification<TEntity> specification, ServiceHeader serviceHeader);

        /// <summary>
        /// Paging takes a page index and size, a list of property names to sort by, and a direction
        /// flag.
        /// </summary>
        PageCollectionInfo<TEntity> AllMatchingPaged(ISpecification<TEntity> specification, int pageIndex, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes);

        Task<PageCollectionInfo<TEntity>> AllMatchingPagedAsync(ISpecification<TEntity> specification, int pageIndex, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes);

        PageCollectionInfo<TProjection> AllMatchingPaged<TProjection>(ISpecification<TEntity> specification, int pageIndex, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new();

        Task<PageCollectionInfo<TProjection>> AllMatchingPagedAsync<TProjection>(ISpecification<TEntity> specification, int pageIndex, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new();

        /// <summary>
        /// Random sampling takes a page size but no page index, and unlike the other query groups
        /// it has no asynchronous projection form.
        /// </summary>
        PageCollectionInfo<TEntity> AllMatchingRandom(ISpecification<TEntity> specification, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes);

        Task<PageCollectionInfo<TEntity>> AllMatchingRandomAsync(ISpecification<TEntity> specification, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes);

        PageCollectionInfo<TProjection> AllMatchingRandom<TProjection>(ISpecification<TEntity> specification, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new();

        /// <summary>
        /// Takes raw SQL with its parameter values in a params array and maps the results onto T.
        /// </summary>
        IEnumerable<T> DatabaseSqlQuery<T>(string sqlQuery, ServiceHeader serviceHeader, params object[] parameters);

        Task<IEnumerable<T>> DatabaseSqlQueryAsync<T>(string sqlQuery, ServiceHeader serviceHeader, params object[] parameters);

        int DatabaseExecuteSqlCommand(string sqlCommand, ServiceHeader serviceHeader, params object[] parameters);

        Task<int> DatabaseExecuteSqlCommandAsync(string sqlCommand, ServiceHeader serviceHeader, params object[] parameters);

        string Pluralize();
    }
}
