/*
 * Contract for Coseke server settings and the link settings of each document kind.
 */
namespace Infrastructure.Crosscutting.Framework.Configuration
{
    public interface ICosekeConfigOptions
    {
        CosekeSettingsCollection GetCosekeSettingsItems();

        CosekeSettingsElement GetCosekeSettings(CosekeKeyField keyField);
    }
}
