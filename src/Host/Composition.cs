using System;
using System.Configuration;
using System.IO;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Autofac;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Data.MainBoundedContext.Repositories;
using Infrastructure.Data.MainBoundedContext.UnitOfWork;
using LazyCache;
using Microsoft.EntityFrameworkCore;
using Valrezo.EntityFramework;
using Valrezo.EntityFramework.Interfaces;

namespace Host
{
    /// <summary>
    /// Builds the program from its settings: the database schema, and one Autofac container holding the scope
    /// factory, a repository for every aggregate, every application and cross-cutting service by its interfaces,
    /// and the outside services' clients. The host and the tests both use it.
    /// </summary>
    public static class Composition
    {
        public static string ConnectionString
        {
            get
            {
                var setting = ConfigurationManager.ConnectionStrings["MainBoundedContext"];

                return Environment.GetEnvironmentVariable("MAINBOUNDEDCONTEXT_CONNECTION")
                    ?? (setting == null ? "Host=localhost;Database=mainboundedcontext;Username=mainboundedcontext;Password=mainboundedcontext" : setting.ConnectionString);
            }
        }

        public static ServiceHeader DefaultServiceHeader
        {
            get
            {
                return new ServiceHeader
                {
                    ApplicationUserName = ConfigurationManager.AppSettings["ApplicationUserName"] ?? Environment.UserName,
                    ApplicationDomainName = ConfigurationManager.AppSettings["ApplicationDomainName"] ?? Environment.MachineName,
                };
            }
        }

        public static DbContext CreateDbContext(string connectionString)
        {
            var options = new DbContextOptionsBuilder().UseNpgsql(connectionString).Options;

            return new MainBoundedContextUnitOfWork(options, DefaultSettings.Instance.TablePrefix);
        }

        /// <summary>
        /// Creates the schema from the model where the database lacks it, loading the seed data into a new schema,
        /// then the isnull function that the hand-written SQL calls and the stored procedures. With recreate, an
        /// existing database is dropped first.
        /// </summary>
        public static void EnsureDatabase(string connectionString, bool recreate = false)
        {
            using (var context = CreateDbContext(connectionString))
            {
                if (recreate)
                    context.Database.EnsureDeleted();

                var created = context.Database.EnsureCreated();
                context.Database.ExecuteSqlRaw("CREATE OR REPLACE FUNCTION isnull(anycompatible, anycompatible) RETURNS anycompatible AS 'SELECT COALESCE($1, $2)' LANGUAGE sql IMMUTABLE");

                if (created)
                    ExecuteScript(context, "Seed.sql");

                ExecuteScript(context, "StoredProcedures.sql");
            }
        }

        private static void ExecuteScript(DbContext context, string name)
        {
            using (var reader = new StreamReader(typeof(Entity).Assembly.GetManifestResourceStream(name)))
            {
                var connection = context.Database.GetDbConnection();
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = reader.ReadToEnd();
                    command.ExecuteNonQuery();
                }

                connection.Close();
            }
        }

        public static IContainer BuildContainer(string connectionString)
        {
            var builder = new ContainerBuilder();

            var assembly = typeof(Entity).Assembly;

            var services = assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && !t.IsNested
                && !typeof(Entity).IsAssignableFrom(t) && !typeof(BindingModelBase).IsAssignableFrom(t) && !typeof(Exception).IsAssignableFrom(t)
                && t.GetInterfaces().Any(i => i.Assembly == assembly));

            builder.RegisterTypes(services.ToArray()).AsSelf().AsImplementedInterfaces().SingleInstance();

            builder.Register(c => new DbContextScopeFactory(() => CreateDbContext(connectionString))).As<IDbContextScopeFactory>().SingleInstance();
            builder.RegisterGeneric(typeof(Repository<>)).As(typeof(IRepository<>)).SingleInstance();
            builder.RegisterInstance(new CachingService()).As<IAppCache>();

            return builder.Build();
        }
    }
}
