using System;
using Autofac;
using Domain.Seedwork;
using Host;
using Infrastructure.Crosscutting.Framework.Utils;
using Newtonsoft.Json;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

// The tests share one database and the services start background work of their own: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The program as the host builds it, over a test database made anew once per run.
    /// </summary>
    public sealed class Fixture
    {
        private static readonly Lazy<IContainer> _container = new Lazy<IContainer>(() =>
        {
            Composition.EnsureDatabase(Composition.ConnectionString, true);

            return Composition.BuildContainer(Composition.ConnectionString);
        });

        public static IContainer Container
        {
            get { return _container.Value; }
        }

        public static ServiceHeader ServiceHeader
        {
            get { return Composition.DefaultServiceHeader; }
        }

        public static T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        /// <summary>
        /// Saves a row that a test stands on, in a scope of its own.
        /// </summary>
        public static T Add<T>(T entity) where T : Entity
        {
            using (var scope = Resolve<IDbContextScopeFactory>().Create())
            {
                Resolve<IRepository<T>>().Add(entity, ServiceHeader);
                scope.SaveChanges(ServiceHeader);
            }

            return entity;
        }

        public static object Execute(string command)
        {
            return Program.Execute(Container, command);
        }

        /// <summary>
        /// Runs "Service.Method {arguments}" as the host runs a typed command line.
        /// </summary>
        public static T Command<T>(string target, object arguments)
        {
            return (T)Execute(target + " " + JsonConvert.SerializeObject(arguments));
        }
    }
}
