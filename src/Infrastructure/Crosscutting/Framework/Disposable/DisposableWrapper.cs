using System;
using System.ServiceModel;

namespace Infrastructure.Crosscutting.Framework.Disposable
{
    /// <summary>
    /// Owns a service client: closes it on Dispose, or aborts it when it has faulted (where Close would throw).
    /// </summary>
    public class DisposableWrapper<T> : IDisposable where T : ICommunicationObject
    {
        public DisposableWrapper(T baseObject)
        {
            BaseObject = baseObject;
        }

        public T BaseObject { get; private set; }

        public void Dispose()
        {
            if (BaseObject.State == CommunicationState.Faulted)
                BaseObject.Abort();
            else if (BaseObject.State != CommunicationState.Closed)
                BaseObject.Close();
        }
    }
}
