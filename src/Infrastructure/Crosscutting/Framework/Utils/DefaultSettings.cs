/*
 * Instance hands every caller one object built on first access; its setters are public, so a
 * change made by one caller is seen by all.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// The program's settings, read once from the configuration file's appSettings.
    /// </summary>
    public sealed class DefaultSettings
    {
        private static readonly Lazy<DefaultSettings> _instance = new Lazy<DefaultSettings>(() => new DefaultSettings());

        private DefaultSettings()
        {
            // A missing TablePrefix becomes an empty string, not null.
            TablePrefix = ConfigurationManager.AppSettings["TablePrefix"] ?? string.Empty;

            // Missing PageSizes falls back to 10,20,50,100,500; "5, 25,,100" yields [5, 25, 100],
            // while a non-numeric entry makes int.Parse throw on first access.
            PageSizes = (ConfigurationManager.AppSettings["PageSizes"] ?? "10,20,50,100,500")
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(size => int.Parse(size.Trim()))
                .ToList();
        }

        public static DefaultSettings Instance
        {
            get { return _instance.Value; }
        }

        public string TablePrefix { get; set; }

        public List<int> PageSizes { get; set; }
    }
}
