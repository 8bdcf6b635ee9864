using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Infrastructure.Crosscutting.Framework.Disposable;

namespace Infrastructure.Crosscutting.Framework.Http
{
    public static class ServiceProxyHelper
    {
        private static readonly object _clientCreation = new object();

        /// <summary>
        /// A client of the endpoint that the configuration file's system.serviceModel/client section names for
        /// the contract, with the behavior added and, when timeToBeReceived (seconds) is positive, its send and
        /// receive timeouts set to it. Clients are made one at a time: Mono's reading of the configuration isn't
        /// thread-safe.
        /// </summary>
        public static DisposableWrapper<TClient> SetupServiceProxy<TClient, TChannel>(IEndpointBehavior endpointBehavior, int timeToBeReceived)
            where TClient : ClientBase<TChannel>, new()
            where TChannel : class
        {
            TClient client;
            lock (_clientCreation)
                client = new TClient();

            if (endpointBehavior != null)
                client.Endpoint.Behaviors.Add(endpointBehavior);

            if (timeToBeReceived > 0)
            {
                client.Endpoint.Binding.SendTimeout = TimeSpan.FromSeconds(timeToBeReceived);
                client.Endpoint.Binding.ReceiveTimeout = TimeSpan.FromSeconds(timeToBeReceived);
            }

            return new DisposableWrapper<TClient>(client);
        }
    }
}
