/*
 * Contract for the payment switch's settings, requested with a service header.
 */
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    public interface IInterswitchConfigOptions
    {
        InterswitchSettingsElement GetInterswitchSettings(ServiceHeader serviceHeader);
    }
}
