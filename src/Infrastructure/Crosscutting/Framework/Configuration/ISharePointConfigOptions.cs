/*
 * Contract for SharePoint server settings and the link settings for each SharePointKeyField.
 */
namespace Infrastructure.Crosscutting.Framework.Configuration
{
    public interface ISharePointConfigOptions
    {
        SharePointSettingsCollection GetSharePointSettingsItems();

        SharePointSettingsElement GetSharePointSettings(SharePointKeyField keyField);
    }
}
