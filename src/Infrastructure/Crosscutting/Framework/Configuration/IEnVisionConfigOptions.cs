/*
 * Contract for enVision server settings, and service account settings requested with a service
 * header.
 */
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    public interface IEnVisionConfigOptions
    {
        EnVisionSettingsCollection GetEnVisionSettingsItems();

        EnVisionSettingsElement GetEnVisionSettings(ServiceHeader serviceHeader);
    }
}
