using System;
using System.Threading.Tasks;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Valrezo.EntityFramework.Interfaces
{
    /// <summary>
    /// A unit of work. Only the scope that opened the context commits on SaveChanges; a scope that
    /// joined an outer one leaves the commit to it.
    /// </summary>
    public interface IDbContextScope : IDisposable
    {
        int SaveChanges(ServiceHeader serviceHeader);

        Task<int> SaveChangesAsync(ServiceHeader serviceHeader);
    }

    /// <summary>
    /// A scope for reads alone: it never saves.
    /// </summary>
    public interface IDbContextReadOnlyScope : IDisposable
    {
    }

    public interface IDbContextScopeFactory
    {
        IDbContextScope Create(DbContextScopeOption joiningOption = DbContextScopeOption.JoinExisting);

        IDbContextReadOnlyScope CreateReadOnly(DbContextScopeOption joiningOption = DbContextScopeOption.JoinExisting);
    }
}
