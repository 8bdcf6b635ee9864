/*
 * Builds the receipt generator's dependencies at construction. It rejects a missing service broker
 * configuration and keeps a number format with no currency symbol, comma group separators and
 * period decimals in a field shared by the rest of the partial class.
 */
using Infrastructure.Crosscutting.Framework.Configuration;
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Web;

namespace Application.MainBoundedContext.Services
{
    public partial class ReceiptGeneratorAppService : IReceiptGeneratorAppService
    {
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        private readonly NumberFormatInfo _nfi;
        private const string _ignorableString = "IGNORE";
        #region Constructor
            public ReceiptGeneratorAppService(IServiceBrokerConfigOptions serviceBrokerConfigOptions)
            {
                // A null configuration fails here with ArgumentNullException, so the stored field
                // is never null.
                if (serviceBrokerConfigOptions == null) { throw new ArgumentNullException("serviceBrokerConfigOptions"); }
                else { this._serviceBrokerConfigOptions = serviceBrokerConfigOptions; }

                // A new NumberFormatInfo starts from culture-independent defaults, so only the
                // properties set below change. For example, 1234.5 formatted as "N2" gives
                // "1,234.50".
                _nfi = new NumberFormatInfo();
                _nfi.CurrencySymbol = string.Empty;

                // Establecer los separadores de miles y decimales según tu requerimiento
                _nfi.NumberGroupSeparator = ","; // Separador de miles
                _nfi.NumberDecimalSeparator = "."; // Separador de decimales
            }
        #endregion
    }
}
