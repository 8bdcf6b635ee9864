using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Infrastructure.Crosscutting.Framework.Logging;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    /// <summary>
    /// An implementation of IClientMessageInspector that inspects the actual raw XML messages
    /// and logs them when message logging is enabled.
    /// </summary>
    public class EnVisionMessageInspector : IClientMessageInspector
    {
        /// <summary>
        /// Both values are fixed at construction, so turning logging on or off takes a new
        /// inspector from the endpoint behavior.
        /// </summary>
        private readonly ILogger _logger;
        private readonly bool _messagelogEnabled;

        public EnVisionMessageInspector(ILogger logger, bool messagelogEnabled)
        {
            _logger = logger;
            _messagelogEnabled = messagelogEnabled;
        }

        /// <summary>
        /// Inspects the whole SOAP reply received from service and logs it.
        /// </summary>
        /// <param name="reply">Soap reply message.</param>
        /// <param name="correlationState">If there is a correlation then it's data.</param>
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // if message contains fault then do nothing
            if (reply.IsFault) return;

            if(_messagelogEnabled)
            {
                using (var stringWriter = new StringWriter())
                {
                    // Formatting the Message calls its ToString, which renders the envelope as
                    // text without consuming the body, so the reply stays readable for the proxy.
                    stringWriter.Write(string.Format("{0}", reply));
                    LogMessage(string.Format("{0}", stringWriter), "EnVisionClientMessageInspector: Reply");
                }
            }
        }

        /// <summary>
        /// Inspects whole SOAP request before it's sent and logs it.
        /// </summary>
        /// <param name="request">Soap request message.</param>
        /// <param name="channel">Client channel.</param>
        /// <returns>Null</returns>
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            if (_messagelogEnabled)
            {
                using (var stringWriter = new StringWriter())
                {
                    stringWriter.Write(string.Format("{0}", request));
                    LogMessage(string.Format("{0}", stringWriter), "EnVisionClientMessageInspector: Request");
                }

            }

            // No correlation state is needed, so AfterReceiveReply always gets null here.
            return null;
        }

        private void LogMessage(string messageContent, string narration)
        {
            // Logging runs on a pool thread so a slow logger never delays the call; as a result,
            // log entries may appear out of order with the calls.
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(messageContent))
                    {
                        // Escaped angle brackets are turned back so nested XML payloads read as
                        // markup in the log; the logged text may then no longer be well-formed
                        // XML.
                        var message = messageContent.Replace("&gt;", ">").Replace("&lt;", "<");
                        _logger.LogInfo("{0}\r\n{1}", narration, message);
                    }
                }
                catch { }
            });
        }
    }
}
