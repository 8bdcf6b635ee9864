using System;
using System.Threading;
using System.Threading.Tasks;
using Infrastructure.Crosscutting.Framework.Utils;
using Microsoft.EntityFrameworkCore;
using Valrezo.EntityFramework.Interfaces;

namespace Valrezo.EntityFramework
{
    /// <summary>
    /// The ambient unit of work. A scope either opens a DbContext of its own or joins the ambient scope's;
    /// only the scope that opened the context commits (unless the scope it joined is read-only, which never
    /// commits), and disposing it disposes the context.
    /// </summary>
    public sealed class DbContextScope : IDbContextScope, IDbContextReadOnlyScope
    {
        private static readonly AsyncLocal<DbContextScope> _ambientScope = new AsyncLocal<DbContextScope>();

        private readonly DbContextScope _parentScope;
        private readonly bool _nested;
        private readonly bool _readOnly;
        private bool _disposed;

        public DbContextScope(Func<DbContext> dbContextFactory, DbContextScopeOption joiningOption, bool readOnly)
        {
            _parentScope = AmbientScope;
            _readOnly = readOnly;

            if (_parentScope != null && joiningOption != DbContextScopeOption.None)
            {
                _nested = true;
                DbContext = _parentScope.DbContext;
            }
            else DbContext = dbContextFactory();

            _ambientScope.Value = this;
        }

        public DbContext DbContext { get; private set; }

        /// <summary>
        /// The innermost scope still open on this call path. A task started inside a scope inherits it, and may
        /// outlive it: a disposed scope is passed over.
        /// </summary>
        private static DbContextScope AmbientScope
        {
            get
            {
                var scope = _ambientScope.Value;
                while (scope != null && scope._disposed)
                    scope = scope._parentScope;

                return scope;
            }
        }

        /// <summary>
        /// The DbContext of the innermost scope open on this call path, or null outside any scope.
        /// </summary>
        public static DbContext AmbientDbContext
        {
            get { return AmbientScope == null ? null : AmbientScope.DbContext; }
        }

        private bool Commits
        {
            get
            {
                if (_readOnly)
                    return false;

                var owner = this;
                while (owner._nested)
                    owner = owner._parentScope;

                return owner == this || owner._readOnly;
            }
        }

        public int SaveChanges(ServiceHeader serviceHeader)
        {
            if (_disposed)
                throw new ObjectDisposedException("DbContextScope");

            return Commits ? DbContext.SaveChanges() : 0;
        }

        /// <summary>
        /// Saves synchronously: EF Core 3.1's asynchronous transaction path does not load under Mono.
        /// </summary>
        public Task<int> SaveChangesAsync(ServiceHeader serviceHeader)
        {
            return Task.FromResult(SaveChanges(serviceHeader));
        }

        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;

            if (!_nested)
                DbContext.Dispose();

            _ambientScope.Value = _parentScope;
        }
    }

    public class DbContextScopeFactory : IDbContextScopeFactory
    {
        private readonly Func<DbContext> _dbContextFactory;

        public DbContextScopeFactory(Func<DbContext> dbContextFactory)
        {
            if (dbContextFactory == null)
                throw new ArgumentNullException("dbContextFactory");

            _dbContextFactory = dbContextFactory;
        }

        public IDbContextScope Create(DbContextScopeOption joiningOption = DbContextScopeOption.JoinExisting)
        {
            return new DbContextScope(_dbContextFactory, joiningOption, false);
        }

        public IDbContextReadOnlyScope CreateReadOnly(DbContextScopeOption joiningOption = DbContextScopeOption.JoinExisting)
        {
            return new DbContextScope(_dbContextFactory, joiningOption, true);
        }
    }
}
