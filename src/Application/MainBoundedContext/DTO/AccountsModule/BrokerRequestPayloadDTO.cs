/*
 * Bindable payload that carries only an int PayloadType.
 */
namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BrokerRequestPayloadDTO : BindingModelBase
    {
        public int PayloadType { get; set; }
    }
}
