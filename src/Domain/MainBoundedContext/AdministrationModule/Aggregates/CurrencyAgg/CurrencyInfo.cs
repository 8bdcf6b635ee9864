/*
 * Gives the display details for a CurrencyCode. They come from a static table that is built once
 * for the type. The constructor copies the member's name, and the table's English name and symbol
 * for that member, into properties with private setters, so an instance does not change after it
 * is built.
 */
using System;
using System.Collections.Generic;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.CurrencyAgg
{
    /// <summary>
    /// The English name, symbol and alphabetic code of an ISO 4217 currency.
    /// </summary>
    public class CurrencyInfo
    {
        /// <summary>
        /// Keyed by CurrencyCode. The first item of each entry is the English name and the second
        /// is the symbol. Symbols are not unique: CNY and JPY share "¥", and NOK and SEK share
        /// "kr". A symbol alone therefore cannot identify a currency.
        /// </summary>
        private static readonly Dictionary<CurrencyCode, Tuple<string, string>> _namesAndSymbols = new Dictionary<CurrencyCode, Tuple<string, string>>
        {
            { CurrencyCode.AUD, Tuple.Create("Australian Dollar", "A$") },
            { CurrencyCode.BWP, Tuple.Create("Botswana Pula", "P") },
            { CurrencyCode.BIF, Tuple.Create("Burundi Franc", "FBu") },
            { CurrencyCode.CAD, Tuple.Create("Canadian Dollar", "C$") },
            { CurrencyCode.CNY, Tuple.Create("Yuan Renminbi", "¥") },
            { CurrencyCode.DKK, Tuple.Create("Danish Krone", "kr.") },
            { CurrencyCode.ETB, Tuple.Create("Ethiopian Birr", "Br") },
            { CurrencyCode.INR, Tuple.Create("Indian Rupee", "₹") },
            { CurrencyCode.JPY, Tuple.Create("Yen", "¥") },
            { CurrencyCode.KES, Tuple.Create("Kenyan Shilling", "KSh") },
            { CurrencyCode.MWK, Tuple.Create("Malawi Kwacha", "MK") },
            { CurrencyCode.NGN, Tuple.Create("Naira", "₦") },
            { CurrencyCode.NOK, Tuple.Create("Norwegian Krone", "kr") },
            { CurrencyCode.RWF, Tuple.Create("Rwanda Franc", "FRw") },
            { CurrencyCode.SAR, Tuple.Create("Saudi Riyal", "SR") },
            { CurrencyCode.ZAR, Tuple.Create("Rand", "R") },
            { CurrencyCode.SSP, Tuple.Create("South Sudanese Pound", "SSP") },
            { CurrencyCode.SEK, Tuple.Create("Swedish Krona", "kr") },
            { CurrencyCode.CHF, Tuple.Create("Swiss Franc", "CHF") },
            { CurrencyCode.AED, Tuple.Create("UAE Dirham", "AED") },
            { CurrencyCode.UGX, Tuple.Create("Uganda Shilling", "USh") },
            { CurrencyCode.GBP, Tuple.Create("Pound Sterling", "£") },
            { CurrencyCode.TZS, Tuple.Create("Tanzanian Shilling", "TSh") },
            { CurrencyCode.USD, Tuple.Create("US Dollar", "$") },
            { CurrencyCode.GHS, Tuple.Create("Ghana Cedi", "GH₵") },
            { CurrencyCode.MZN, Tuple.Create("Mozambique Metical", "MT") },
            { CurrencyCode.XAF, Tuple.Create("CFA Franc BEAC", "FCFA") },
            { CurrencyCode.XOF, Tuple.Create("CFA Franc BCEAO", "CFA") },
            { CurrencyCode.ZMW, Tuple.Create("Zambian Kwacha", "ZK") },
            { CurrencyCode.CDF, Tuple.Create("Congolese Franc", "FC") },
            { CurrencyCode.EUR, Tuple.Create("Euro", "€") },
        };

        /// <summary>
        /// A value with no entry in the table, such as an out-of-range integer cast to
        /// CurrencyCode, makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public CurrencyInfo(CurrencyCode currencyCode)
        {
            // ToString on a named member gives its name. For example, CurrencyCode.KES gives
            // "KES", not its number 404.
            Code = currencyCode.ToString();
            // The table is read twice, once for each item. Both reads return the same entry.
            EnglishName = _namesAndSymbols[currencyCode].Item1;
            Symbol = _namesAndSymbols[currencyCode].Item2;
        }

        public string Code { get; private set; }

        public string EnglishName { get; private set; }

        public string Symbol { get; private set; }
    }
}
