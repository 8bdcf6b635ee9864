/*
 * Contract for the insurance platform's host, plus partner credentials requested with a service
 * header.
 */
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    public interface IAspinInsuranceConfigOptions
    {
        AspinInsuranceSettingsCollection GetAspinInsuranceSettingsItems();

        AspinInsuranceSettingsElement GetAspinInsuranceSettings(ServiceHeader serviceHeader);
    }
}
