using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using Infrastructure.Crosscutting.Framework.Logging;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    /// <summary>
    /// An implementation of IEndpointBehavior whose main purpose is to enable a custom IClientMessageInspector.
    /// </summary>
    public class EnVisionInjectInspectorBehavior : IEndpointBehavior
    {
        /// <summary>
        /// Passed unchanged to every inspector this behavior creates.
        /// </summary>
        private readonly ILogger _logger;
        private readonly bool _messagelogEnabled;

        public EnVisionInjectInspectorBehavior(ILogger logger, bool messagelogEnabled)
        {
            _logger = logger;
            _messagelogEnabled = messagelogEnabled;
        }

        /// <summary>
        /// The other IEndpointBehavior hooks are left empty because only the client side needs the
        /// inspector.
        /// </summary>
        public void Validate(ServiceEndpoint serviceEndpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint serviceEndpoint,
            BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint serviceEndpoint,
            EndpointDispatcher endpointDispatcher)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint serviceEndpoint, ClientRuntime clientRuntime)
        {
            // clientRuntime.MessageInspectors is the list of
            // the IClientMessageInspector that will be called by the client proxy.

            // The client code puts our custom EnVisionMessageInspector
            // into the list of called inspectors.
            clientRuntime.MessageInspectors.Add(new EnVisionMessageInspector(_logger, _messagelogEnabled));
        }
    }
}
