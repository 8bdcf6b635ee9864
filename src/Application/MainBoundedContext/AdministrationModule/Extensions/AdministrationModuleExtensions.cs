using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AdministrationModule.Extensions
{
    /// <summary>
    /// 	<para>
    /// 		(AdministrationModule module application extensions)
    /// 	</para>
    /// </summary>
    public static class AdministrationModuleExtensions
    {
        #region For Report

        /// <summary>
        /// Stamps the report server settings.
        /// </summary>
        /// <param name="reportDTO">The report dto.</param>
        /// <param name="serviceBrokerConfigOptions">The service broker configuration options.</param>
        /// <param name="serviceHeader">The service header.</param>
        public static void StampReportServerSettings(this ReportDTO reportDTO, IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
        {
            // A null DTO is skipped silently, so the list overloads can pass null entries through.
            if (reportDTO != null)
            {
                var reportServerSetting = serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader);
                // With no settings for this header the DTO is left exactly as it came in, without
                // raising an error.
                if (reportServerSetting != null)
                {
                    // The settings are copied onto the DTO first because the link below is built
                    // from the DTO's own fields, not from the settings object.
                    reportDTO.ReportHost = reportServerSetting.SSRSHost;
                    reportDTO.ReportPort = reportServerSetting.SSRSPort;
                    reportDTO.ReportScheme = reportServerSetting.SSRSScheme;

                    // Only web-page (Aspx) reports get a full link; other categories keep just
                    // host, port and scheme, and any existing ReportURL is left untouched.
                    if (reportDTO.Category == (int)ReportCategory.Aspx)
                    {
                        var uriBuilder = new System.UriBuilder();
                        uriBuilder.Host = reportDTO.ReportHost;
                        uriBuilder.Port = reportDTO.ReportPort;
                        uriBuilder.Path = reportDTO.ReportPath;
                        uriBuilder.Query = reportDTO.ReportQuery;
                        uriBuilder.Scheme = reportDTO.ReportScheme;

                        reportDTO.ReportURL = string.Format("{0}", uriBuilder);
                    }
                }
            }
        }

        /// <summary>
        /// Stamps the report server settings.
        /// </summary>
        /// <param name="reportDTOList">The report dto list.</param>
        /// <param name="serviceBrokerConfigOptions">The service broker configuration options.</param>
        /// <param name="serviceHeader">The service header.</param>
        public static void StampReportServerSettings(this List<ReportDTO> reportDTOList, IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
        {
            // A null or empty list is a no-op; each entry is stamped in place and nothing is
            // returned.
            if (reportDTOList != null && reportDTOList.Any())
            {
                foreach (var dto in reportDTOList)
                {
                    StampReportServerSettings(dto, serviceBrokerConfigOptions, serviceHeader);
                }
            }
        }

        /// <summary>
        /// Stamps the report server settings.
        /// </summary>
        /// <param name="pageCollectionInfo">The pageCollectionInfo dto list.</param>
        /// <param name="serviceBrokerConfigOptions">The service broker configuration options.</param>
        /// <param name="serviceHeader">The service header.</param>
        public static void StampReportServerSettings(this PageCollectionInfo<ReportDTO> pageCollectionInfo, IServiceBrokerConfigOptions serviceBrokerConfigOptions, ServiceHeader serviceHeader)
        {
            // Only the current page's items are stamped; a null page or page collection is
            // ignored.
            if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null && pageCollectionInfo.PageCollection.Any())
            {
                foreach (var dto in pageCollectionInfo.PageCollection)
                {
                    StampReportServerSettings(dto, serviceBrokerConfigOptions, serviceHeader);
                }
            }
        }

        #endregion
    }
}
