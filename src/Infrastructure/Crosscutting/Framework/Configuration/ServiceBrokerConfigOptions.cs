/*
 * Reads broker settings directly from ConfigurationManager.AppSettings under the ServiceBroker
 * prefix, without SettingsReader. Every unset or blank value gets a default, except the root user
 * name and the report host, which stay null.
 */
using System;
using System.Configuration;
using System.IO;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Reads the service broker's settings from the configuration file's appSettings (keys
    /// "ServiceBroker.&lt;Setting&gt;").
    /// </summary>
    public class ServiceBrokerConfigOptions : IServiceBrokerConfigOptions
    {
        /// <summary>
        /// The optional header is not read, so a null or any other header yields the same settings.
        /// </summary>
        public ServiceBrokerSettings GetServiceBrokerSettings(ServiceHeader serviceHeader = null)
        {
            return new ServiceBrokerSettings
            {
                SqlTextSearchMode = ReadInt("SqlTextSearchMode", 0),
                FileUploadDirectory = Read("FileUploadDirectory") ?? Path.Combine(Path.GetTempPath(), "uploads"),
                FieldValueTemplatesPath = Read("FieldValueTemplatesPath") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FieldValueTemplates"),
                MaxDegreeOfParallelism = ReadInt("MaxDegreeOfParallelism", Environment.ProcessorCount),
                IdentityServerRootUserName = Read("IdentityServerRootUserName"),
                QueuePath = Read("QueuePath") ?? Path.Combine(Path.GetTempPath(), "servicebroker-queue"),
                SSRSHost = Read("SSRSHost"),
                SSRSPort = ReadInt("SSRSPort", 80),
                SSRSScheme = Read("SSRSScheme") ?? "http"
            };
        }

        public ServiceBrokerSettingsItems GetServiceBrokerSettingsItems()
        {
            return new ServiceBrokerSettingsItems
            {
                EdmsServiceProvider = ReadInt("EdmsServiceProvider", 0)
            };
        }

        private static string Read(string key)
        {
            var value = ConfigurationManager.AppSettings["ServiceBroker." + key];

            // Whitespace-only values count as unset, so a key present but left empty in the file
            // still gets the default.
            return string.IsNullOrWhiteSpace(value) ? null : value;
        }

        private static int ReadInt(string key, int defaultValue)
        {
            // An absent key or any text int.TryParse rejects, e.g. "eighty" or "8.5", yields the
            // given default; "-3" parses and is returned as is.
            return int.TryParse(Read(key), out var value) ? value : defaultValue;
        }
    }
}
