using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Infrastructure.Crosscutting.Framework.Disposable;

namespace Infrastructure.Crosscutting.Framework.Http
{
    public static class ServiceProxyHelper
    {
        /// <summary>
        /// A client of the endpoint that the configuration file's system.serviceModel/client section names for
        /// the contract, with the behavior added and, when timeToBeReceived (seconds) is positive, its send and
        /// receive timeouts set to it.
        /// </summary>
        public static DisposableWrapper<TClient> SetupServiceProxy<TClient, TChannel>(IEndpointBehavior endpointBehavior, int timeToBeReceived)
            where TClient : ClientBase<TChannel>, new()
            where TChannel : class
        {
            var client = new TClient();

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
