using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Domain.Seedwork;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Infrastructure.Data.MainBoundedContext.UnitOfWork
{
    /// <summary>
    /// The EF Core context over PostgreSQL. Every entity of the domain is mapped by reflection (value objects as
    /// owned types); tables are the table prefix plus the entity's plural name, and all names are lower case so
    /// that hand-written SQL, which names them unquoted, finds them.
    /// </summary>
    public class MainBoundedContextUnitOfWork : DbContext
    {
        /// <summary>
        /// Numbers that no code assigns and that the program reads or shows: the database generates them, as it does
        /// SequentialId.
        /// </summary>
        private static readonly string[] GeneratedNumbers = { "Customer.SerialNumber", "LoanCase.SerialNumber", "LoanGuarantor.SerialNumber", "RefundBatch.BatchNumber",
            "RefundNotification.SerialNumber", "Vehicle.SerialNumber", "VehiclePersonnel.SerialNumber", "WithdrawalNotification.SerialNumber", "WithdrawalSettlementBatch.BatchNumber" };

        /// <summary>
        /// Entities whose table the given SQL names with a Membership prefix before the plural name.
        /// </summary>
        private static readonly string[] MembershipTables = { "WithdrawalSettlementBatchEntry" };

        private readonly string _tablePrefix;

        public MainBoundedContextUnitOfWork(DbContextOptions options, string tablePrefix)
            : base(options)
        {
            _tablePrefix = tablePrefix ?? string.Empty;
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            var domainTypes = typeof(Entity).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters).ToList();

            foreach (var valueObjectType in domainTypes.Where(IsValueObject))
                modelBuilder.Owned(valueObjectType);

            foreach (var entityType in domainTypes.Where(t => typeof(Entity).IsAssignableFrom(t)))
            {
                var entityTypeBuilder = modelBuilder.Entity(entityType);

                foreach (var property in entityType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => p.CanRead && p.CanWrite && !IsMapped(p.PropertyType)))
                    entityTypeBuilder.Ignore(property.Name);
            }

            foreach (var entityType in modelBuilder.Model.GetEntityTypes().ToList())
            {
                if (!entityType.IsOwned() && entityType.BaseType == null)
                {
                    entityType.SetTableName((_tablePrefix + (MembershipTables.Contains(entityType.ClrType.Name) ? "Membership" : string.Empty) + Pluralizer.Pluralize(entityType.ClrType.Name)).ToLowerInvariant());

                    foreach (var name in GeneratedNumbers.Where(n => n.StartsWith(entityType.ClrType.Name + ".")).Select(n => n.Split('.')[1]).Concat(new[] { nameof(Entity.SequentialId) }))
                    {
                        var generated = modelBuilder.Entity(entityType.ClrType).Property(name);
                        generated.UseIdentityByDefaultColumn();
                        generated.Metadata.SetAfterSaveBehavior(PropertySaveBehavior.Ignore);
                    }
                }

                foreach (var property in entityType.GetDeclaredProperties())
                    property.SetColumnName(property.GetColumnName().ToLowerInvariant());
            }
        }

        /// <summary>
        /// Scalars, entities, value objects and collections of entities are mapped; any other property type is
        /// left to the domain alone.
        /// </summary>
        private static bool IsMapped(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;

            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(DateTimeOffset)
                || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(byte[]) || typeof(Entity).IsAssignableFrom(type) || IsValueObject(type))
                return true;

            var collection = type.IsGenericType ? type.GetGenericArguments() : new Type[0];

            return collection.Length == 1 && typeof(Entity).IsAssignableFrom(collection[0]) && typeof(IEnumerable<>).MakeGenericType(collection[0]).IsAssignableFrom(type);
        }

        internal static bool IsValueObject(Type type)
        {
            for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(ValueObject<>))
                    return true;

            return false;
        }
    }
}
