/*
 * Every read and write goes through Context, the context of whichever DbContextScope is open at
 * the call, so one repository instance can serve many scopes. A read builds its query in Query
 * from includes and a specification, orders it either in Ordered or by SequentialId, runs it, then
 * passes the results through Loaded so references up to ReferenceDepth levels are filled before
 * the entities are returned. The projection overloads call the entity forms and map their results,
 * and the Async forms wrap the synchronous result in a completed task. Add, Remove and Merge only
 * change what the context tracks and never call SaveChanges. Raw SQL goes through Command, which
 * binds the parameters, rewrites the text and enlists the current transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.Extensions;
using Dapper;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Data.MainBoundedContext.UnitOfWork;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Valrezo.EntityFramework;

namespace Infrastructure.Data.MainBoundedContext.Repositories
{
    /// <summary>
    /// Repository of one aggregate over the ambient DbContextScope's context. Specifications run in the database;
    /// the references that callers read are loaded with what is returned; raw SQL runs through Dapper on the
    /// context's connection and transaction, carried over to PostgreSQL's dialect. The asynchronous forms do their
    /// work synchronously: EF Core 3.1's asynchronous paths don't load under Mono.
    /// </summary>
    public class Repository<TEntity> : IRepository<TEntity> where TEntity : Entity
    {
        /// <summary>
        /// Depth 0 is the returned entity itself, so references are loaded at depths 0, 1 and 2,
        /// which is three levels below it; an entity reached at depth 3 is present but its own
        /// references are not loaded.
        /// </summary>
        private const int ReferenceDepth = 3;

        /// <summary>
        /// Merge never copies these from the incoming entity, so the persisted row keeps its key,
        /// sequence number and creation audit.
        /// </summary>
        private static readonly string[] _unmergedProperties = { nameof(Entity.Id), nameof(Entity.SequentialId), nameof(Entity.CreatedBy), nameof(Entity.CreatedDate) };

        /// <summary>
        /// Being static in a generic class, there is one instance per entity type, shared by all
        /// repositories of that type; System.Random is not thread-safe, so RandomPageIndex locks on
        /// it.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// object.MemberwiseClone is protected, so it is fetched by reflection to make the shallow
        /// value-object copies in Add; anything nested inside a value object is still shared with
        /// the source.
        /// </summary>
        private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Captures the leading SELECT with its spacing, the digits after TOP, and the rest of the
        /// statement; Singleline lets the rest span line breaks. Because of the ^ anchor, only a
        /// TOP directly after the statement's first SELECT matches, and a parenthesised count such
        /// as TOP (5) does not match.
        /// </summary>
        private static readonly Regex _selectTop = new Regex(@"^(\s*SELECT\s+)TOP\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Matches a leading DELETE whose next word is not FROM; the lookahead leaves DELETE FROM
        /// untouched, and the consumed whitespace is put back by the replacement text.
        /// </summary>
        private static readonly Regex _deleteWithoutFrom = new Regex(@"^(\s*DELETE)\s+(?!FROM\b)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Found once per entity type: the writable public properties whose type the unit of work
        /// reports as a value object; Add copies each non-null one.
        /// </summary>
        private static readonly PropertyInfo[] _valueObjectProperties = typeof(TEntity).GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanWrite && MainBoundedContextUnitOfWork.IsValueObject(p.PropertyType)).ToArray();

        /// <summary>
        /// Read afresh on every use rather than cached, so calls made outside any scope fail here
        /// at once, before any query is built.
        /// </summary>
        private DbContext Context
        {
            get
            {
                var context = DbContextScope.AmbientDbContext;
                if (context == null)
                    throw new InvalidOperationException("No DbContextScope is open: open one with IDbContextScopeFactory before using a repository.");

                return context;
            }
        }

        /// <summary>
        /// Builds the query without running it: the entity set, then each include in array order,
        /// then the specification's expression as a Where, so the filter runs in the database. A
        /// null includes array or a null specification skips that step.
        /// </summary>
        private IQueryable<TEntity> Query(ISpecification<TEntity> specification, Expression<Func<TEntity, object>>[] includes)
        {
            IQueryable<TEntity> query = Context.Set<TEntity>();

            if (includes != null)
                query = includes.Aggregate(query, (current, include) => current.Include(include));

            return specification == null ? query : query.Where(specification.SatisfiedBy());
        }

        /// <summary>
        /// Orders by each dotted property path in turn, all in one direction, ascending when
        /// orderByDirection is true. For example, ["Customer.Name", "CreatedDate"] with false gives
        /// OrderByDescending(x =&gt; x.Customer.Name).ThenByDescending(x =&gt; x.CreatedDate). A
        /// null or empty list falls back to SequentialId ascending, so the returned query is always
        /// ordered and Skip/Take pages are defined.
        /// </summary>
        private static IQueryable<TEntity> Ordered(IQueryable<TEntity> query, List<string> sequentialOrders, bool orderByDirection)
        {
            var ordered = false;

            foreach (var propertyPath in sequentialOrders ?? new List<string>())
            {
                var parameter = Expression.Parameter(typeof(TEntity), "x");
                // Walks the path one member at a time, so "Customer.Name" becomes x.Customer.Name;
                // a name that isn't a property or field throws here. body.Type, the last member's
                // type, becomes the key type.
                var body = propertyPath.Split('.').Aggregate((Expression)parameter, Expression.PropertyOrField);
                var keySelector = Expression.Lambda(body, parameter);

                var method = ordered
                    ? (orderByDirection ? "ThenBy" : "ThenByDescending")
                    : (orderByDirection ? "OrderBy" : "OrderByDescending");

                // The key type is known only at run time, so the Queryable method is found by name
                // and by having two parameters, which is the overload without a comparer, and is
                // then closed over the entity and key types.
                query = (IQueryable<TEntity>)typeof(Queryable).GetMethods()
                    .Single(m => m.Name == method && m.GetParameters().Length == 2)
                    .MakeGenericMethod(typeof(TEntity), body.Type)
                    .Invoke(null, new object[] { query, keySelector });

                ordered = true;
            }

            return ordered ? query : query.OrderBy(x => x.SequentialId);
        }

        /// <summary>
        /// One entity, with a fresh visited set; collections are loaded only when withCollections
        /// is set, and a null entity is returned as null.
        /// </summary>
        private TEntity Loaded(TEntity entity, bool withCollections)
        {
            LoadNavigations(entity, 0, withCollections, new HashSet<object>());

            return entity;
        }

        /// <summary>
        /// Loads references but not collections for each entity in a list. One visited set is
        /// shared across the whole list, so an object reached from several entities is walked only
        /// once.
        /// </summary>
        private List<TEntity> Loaded(List<TEntity> entities)
        {
            var visited = new HashSet<object>();

            entities.ForEach(entity => LoadNavigations(entity, 0, false, visited));

            return entities;
        }

        /// <summary>
        /// Stops on null, at ReferenceDepth, or on an object already in visited; the visited check
        /// also stops cycles of entities that point at each other. Each non-owned reference is
        /// loaded if EF hasn't loaded it yet, then walked one level deeper. Collections are handled
        /// only when withCollections is set, which is only in the top call because recursion passes
        /// false, and the references of their elements are walked as well.
        /// </summary>
        private void LoadNavigations(object entity, int depth, bool withCollections, HashSet<object> visited)
        {
            if (entity == null || depth >= ReferenceDepth || !visited.Add(entity))
                return;

            var entry = Context.Entry(entity);

            foreach (var reference in entry.References)
            {
                // Owned types are part of their owner's row in EF Core, so there is nothing
                // separate to load and they are not walked.
                if (reference.Metadata.GetTargetType().IsOwned())
                    continue;

                // Skips a second query for a reference that an Include or an earlier step already
                // brought in.
                if (!reference.IsLoaded)
                    reference.Load();

                LoadNavigations(reference.CurrentValue, depth + 1, false, visited);
            }

            if (withCollections)
                foreach (var collection in entry.Collections)
                {
                    if (!collection.IsLoaded)
                        collection.Load();

                    // A null collection is treated as empty.
                    foreach (var element in (IEnumerable)collection.CurrentValue ?? new object[0])
                        LoadNavigations(element, depth + 1, false, visited);
                }
        }

        /// <summary>
        /// Maps the page's items to TProjection and keeps ItemsCount unchanged, which is the total
        /// count of matches, not just those on the page.
        /// </summary>
        private static PageCollectionInfo<TProjection> Projected<TProjection>(PageCollectionInfo<TEntity> page) where TProjection : class, new()
        {
            return new PageCollectionInfo<TProjection> { PageCollection = page.PageCollection.ProjectedAsCollection<TProjection>(), ItemsCount = page.ItemsCount };
        }

        /// <summary>
        /// Calls GenerateNewIdentity and stamps the creator and the local creation time,
        /// overwriting any audit values the caller set; CreatedBy is null when there is no service
        /// header. The item is then only tracked as Added.
        /// </summary>
        public void Add(TEntity item, ServiceHeader serviceHeader)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            item.GenerateNewIdentity();
            item.CreatedBy = serviceHeader == null ? null : serviceHeader.ApplicationUserName;
            item.CreatedDate = DateTime.Now;

            // EF keeps an owned value object with one owner only, so an entity added with a value object that another
            // entity holds too takes its own copy.
            foreach (var property in _valueObjectProperties)
            {
                var value = property.GetValue(item);
                if (value != null)
                    property.SetValue(item, _memberwiseClone.Invoke(value, null));
            }

            Context.Set<TEntity>().Add(item);
        }

        /// <summary>
        /// Only marks the item for deletion in the context; the row goes when the context is saved.
        /// </summary>
        public void Remove(TEntity item, ServiceHeader serviceHeader)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            Context.Set<TEntity>().Remove(item);
        }

        /// <summary>
        /// Copies every mapped property of current onto the tracked persisted entity except those
        /// in _unmergedProperties; PropertyInfo != null skips shadow properties, which current has
        /// no CLR member for. Foreign-key properties are copied like any other, but non-owned
        /// navigations and collections are not set. If either argument is null, nothing changes.
        /// </summary>
        public void Merge(TEntity persisted, TEntity current, ServiceHeader serviceHeader)
        {
            if (persisted == null || current == null)
                return;

            var persistedEntry = Context.Entry(persisted);

            foreach (var property in persistedEntry.Metadata.GetProperties().Where(p => p.PropertyInfo != null && !_unmergedProperties.Contains(p.Name)))
                persistedEntry.Property(property.Name).CurrentValue = property.PropertyInfo.GetValue(current);

            foreach (var reference in persistedEntry.References.Where(r => r.Metadata.GetTargetType().IsOwned()))
            {
                var currentValue = reference.Metadata.PropertyInfo.GetValue(current);

                // When both sides hold an owned value, its values are copied into the tracked
                // owned entry instead of swapping the instance; otherwise the reference is set to
                // current's value, which adds, replaces or clears the owned part.
                if (reference.CurrentValue != null && currentValue != null)
                    reference.TargetEntry.CurrentValues.SetValues(currentValue);
                else
                    reference.CurrentValue = currentValue;
            }
        }

        public TEntity Get(Guid id, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes)
        {
            // FirstOrDefault yields null for an unknown id, and Loaded returns that null
            // unchanged; a found entity comes back with both references and collections loaded.
            return Loaded(Query(null, includes).FirstOrDefault(x => x.Id == id), true);
        }

        public Task<TEntity> GetAsync(Guid id, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes)
        {
            // Runs synchronously and returns a completed task, as every Async form below does.
            return Task.FromResult(Get(id, serviceHeader, includes));
        }

        public TProjection Get<TProjection>(Guid id, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new()
        {
            // Goes through Get, so the projection sees the loaded references and collections.
            return Get(id, serviceHeader, includes).ProjectedAs<TProjection>();
        }

        public Task<TProjection> GetAsync<TProjection>(Guid id, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new()
        {
            return Task.FromResult(Get<TProjection>(id, serviceHeader, includes));
        }

        public List<TEntity> GetAll(ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes)
        {
            // Same as AllMatching with no specification: every row in SequentialId order, with
            // references loaded but not collections.
            return AllMatching(null, serviceHeader, includes);
        }

        public Task<List<TEntity>> GetAllAsync(ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes)
        {
            return Task.FromResult(GetAll(serviceHeader, includes));
        }

        public List<TProjection> GetAll<TProjection>(ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new()
        {
            return GetAll(serviceHeader, includes).ProjectedAsCollection<TProjection>();
        }

        public Task<List<TProjection>> GetAllAsync<TProjection>(ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new()
        {
            return Task.FromResult(GetAll<TProjection>(serviceHeader, includes));
        }

        public List<TEntity> AllMatching(ISpecification<TEntity> specification, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes)
        {
            // Sorted by SequentialId in the database so the list order is stable; Loaded then
            // issues further queries for any references of each entity that are not yet loaded.
            return Loaded(Query(specification, includes).OrderBy(x => x.SequentialId).ToList());
        }

        public Task<List<TEntity>> AllMatchingAsync(ISpecification<TEntity> specification, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes)
        {
            return Task.FromResult(AllMatching(specification, serviceHeader, includes));
        }

        public List<TProjection> AllMatching<TProjection>(ISpecification<TEntity> specification, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new()
        {
            return AllMatching(specification, serviceHeader, includes).ProjectedAsCollection<TProjection>();
        }

        public Task<List<TProjection>> AllMatchingAsync<TProjection>(ISpecification<TEntity> specification, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new()
        {
            return Task.FromResult(AllMatching<TProjection>(specification, serviceHeader, includes));
        }

        public int AllMatchingCount(ISpecification<TEntity> specification, ServiceHeader serviceHeader)
        {
            // Counts in the database with no includes or loading, since only the number is needed.
            return Query(specification, null).Count();
        }

        public Task<int> AllMatchingCountAsync(ISpecification<TEntity> specification, ServiceHeader serviceHeader)
        {
            return Task.FromResult(AllMatchingCount(specification, serviceHeader));
        }

        /// <summary>
        /// pageIndex is zero-based, and a negative index counts as 0: with pageSize 20 and
        /// pageIndex 2 it skips 40 and takes 20. ItemsCount comes from a separate Count over the
        /// same filtered query without ordering or paging, so it is the total number of matches.
        /// Only the page's entities are passed to Loaded.
        /// </summary>
        public PageCollectionInfo<TEntity> AllMatchingPaged(ISpecification<TEntity> specification, int pageIndex, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes)
        {
            var query = Query(specification, includes);

            var page = Ordered(query, sequentialOrders, orderByDirection).Skip(Math.Max(pageIndex, 0) * pageSize).Take(pageSize).ToList();

            return new PageCollectionInfo<TEntity> { PageCollection = Loaded(page), ItemsCount = query.Count() };
        }

        public Task<PageCollectionInfo<TEntity>> AllMatchingPagedAsync(ISpecification<TEntity> specification, int pageIndex, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes)
        {
            return Task.FromResult(AllMatchingPaged(specification, pageIndex, pageSize, sequentialOrders, orderByDirection, serviceHeader, includes));
        }

        public PageCollectionInfo<TProjection> AllMatchingPaged<TProjection>(ISpecification<TEntity> specification, int pageIndex, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new()
        {
            return Projected<TProjection>(AllMatchingPaged(specification, pageIndex, pageSize, sequentialOrders, orderByDirection, serviceHeader, includes));
        }

        public Task<PageCollectionInfo<TProjection>> AllMatchingPagedAsync<TProjection>(ISpecification<TEntity> specification, int pageIndex, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new()
        {
            return Task.FromResult(AllMatchingPaged<TProjection>(specification, pageIndex, pageSize, sequentialOrders, orderByDirection, serviceHeader, includes));
        }

        /// <summary>
        /// One page, picked at random, of the items that match: several workers taking batches side by side
        /// seldom take the same one.
        /// </summary>
        public PageCollectionInfo<TEntity> AllMatchingRandom(ISpecification<TEntity> specification, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes)
        {
            // Counts first, then reads the chosen page, as two separate queries; rows added or
            // removed between them can change what that page holds, and a page past the end comes
            // back empty.
            return AllMatchingPaged(specification, RandomPageIndex(AllMatchingCount(specification, serviceHeader), pageSize), pageSize, sequentialOrders, orderByDirection, serviceHeader, includes);
        }

        public Task<PageCollectionInfo<TEntity>> AllMatchingRandomAsync(ISpecification<TEntity> specification, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes)
        {
            return Task.FromResult(AllMatchingRandom(specification, pageSize, sequentialOrders, orderByDirection, serviceHeader, includes));
        }

        public PageCollectionInfo<TProjection> AllMatchingRandom<TProjection>(ISpecification<TEntity> specification, int pageSize, List<string> sequentialOrders, bool orderByDirection, ServiceHeader serviceHeader, params Expression<Func<TEntity, object>>[] includes) where TProjection : class, new()
        {
            return Projected<TProjection>(AllMatchingRandom(specification, pageSize, sequentialOrders, orderByDirection, serviceHeader, includes));
        }

        private static int RandomPageIndex(int itemsCount, int pageSize)
        {
            // Rounds the page count up: 45 items at 20 per page gives (45 + 19) / 20 = 3, so
            // Next(3) picks 0, 1 or 2. With no items, a single page, or a pageSize of 0 or less,
            // the index is 0.
            var pages = pageSize <= 0 ? 1 : (itemsCount + pageSize - 1) / pageSize;

            lock (_random)
                return pages <= 1 ? 0 : _random.Next(pages);
        }

        /// <summary>
        /// A DbParameter is added under its name without the leading @, with DBNull turned into
        /// null; any other object goes to AddDynamicParams, which for example takes an anonymous
        /// object's properties as parameters. When the context has a current transaction, the
        /// command runs inside that same database transaction.
        /// </summary>
        private CommandDefinition Command(string sql, object[] parameters)
        {
            var dynamicParameters = new DynamicParameters();

            foreach (var parameter in parameters ?? new object[0])
            {
                var dbParameter = parameter as DbParameter;
                if (dbParameter != null)
                    dynamicParameters.Add(dbParameter.ParameterName.TrimStart('@'), dbParameter.Value == DBNull.Value ? null : dbParameter.Value);
                else
                    dynamicParameters.AddDynamicParams(parameter);
            }

            var transaction = Context.Database.CurrentTransaction;

            return new CommandDefinition(PostgreSqlDialect(sql), dynamicParameters, transaction == null ? null : transaction.GetDbTransaction());
        }

        /// <summary>
        /// The given SQL, written for SQL Server, in PostgreSQL's dialect: the constructs that the given statements use,
        /// <c>SELECT TOP n ...</c> as <c>SELECT ... LIMIT n</c> and <c>DELETE table</c> as <c>DELETE FROM table</c>.
        /// </summary>
        private static string PostgreSqlDialect(string sql)
        {
            // TOP is rewritten first, then DELETE. For example, "SELECT TOP 5 Id FROM T" becomes
            // "SELECT Id FROM T LIMIT 5", and "DELETE T WHERE x = 1" becomes "DELETE FROM T WHERE
            // x = 1"; text using neither form passes through unchanged.
            return _deleteWithoutFrom.Replace(_selectTop.Replace(sql, "${1}${3} LIMIT ${2}"), "${1} FROM ");
        }

        public IEnumerable<T> DatabaseSqlQuery<T>(string sqlQuery, ServiceHeader serviceHeader, params object[] parameters)
        {
            // Runs on the context's own connection, which Dapper opens for the call if it is
            // closed; ToList holds every row in memory before returning.
            return Context.Database.GetDbConnection().Query<T>(Command(sqlQuery, parameters)).ToList();
        }

        public Task<IEnumerable<T>> DatabaseSqlQueryAsync<T>(string sqlQuery, ServiceHeader serviceHeader, params object[] parameters)
        {
            return Task.FromResult(DatabaseSqlQuery<T>(sqlQuery, serviceHeader, parameters));
        }

        public int DatabaseExecuteSqlCommand(string sqlCommand, ServiceHeader serviceHeader, params object[] parameters)
        {
            // Returns the affected-row count that the database reports for the rewritten command.
            return Context.Database.GetDbConnection().Execute(Command(sqlCommand, parameters));
        }

        public Task<int> DatabaseExecuteSqlCommandAsync(string sqlCommand, ServiceHeader serviceHeader, params object[] parameters)
        {
            return Task.FromResult(DatabaseExecuteSqlCommand(sqlCommand, serviceHeader, parameters));
        }

        public string Pluralize()
        {
            // Uses the CLR class name of the entity type, without its namespace.
            return Pluralizer.Pluralize(typeof(TEntity).Name);
        }
    }
}
