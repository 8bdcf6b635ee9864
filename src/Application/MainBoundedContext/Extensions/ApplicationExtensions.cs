/*
 * Turns an XML audit payload held on an audit DTO into a list of per-column change records and one
 * caret-delimited summary string, for both audit log and audit trail DTOs. Each method
 * deserializes the payload as an AuditInfoWrapper and maps each of its entries to an
 * AuditRecordDTO. It then joins those records into SerializedAuditRecords. The two methods follow
 * the same steps and differ only in which property holds the XML. Any exception is swallowed, so
 * the DTO is left as far as the steps got: AuditRecords may be set while SerializedAuditRecords is
 * not.
 */
using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Models;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Application.MainBoundedContext.Extensions
{
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Guaranteed in source")]
    public static class ApplicationExtensions
    {
        #region AuditLogDTO Related Extensions

        /// <summary>
        /// Reads AdditionalNarration and returns with the DTO unchanged when that text is blank,
        /// does not begin with an XML declaration, or deserializes to no entries.
        /// </summary>
        public static void FlattenAuditInfo(this AuditLogDTO auditLog)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(auditLog.AdditionalNarration)) return;
                // Narration that does not open with the declaration is taken as plain text and
                // left alone rather than passed to the serializer.
                if (!auditLog.AdditionalNarration.StartsWith("<?xml")) return;

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AuditInfoWrapper));
                AuditInfoWrapper auditInfoWrapper = (AuditInfoWrapper)xmlSerializer.Deserialize(new StringReader(auditLog.AdditionalNarration));
                if (auditInfoWrapper.AuditInfoCollection == null || !auditInfoWrapper.AuditInfoCollection.Any()) return;

                // Copies only the column name and the original and new values from each entry, in
                // collection order.
                auditLog.AuditRecords = auditInfoWrapper.AuditInfoCollection.Select(r => new AuditRecordDTO()
                {
                    ColumnName = r.ColumnName,
                    OriginalValue = r.OriginalValue,
                    NewValue = r.NewValue
                }).ToList();
                if (auditLog.AuditRecords == null || !auditLog.AuditRecords.Any()) return;

                StringBuilder stringBuilder = new StringBuilder();
                foreach (AuditRecordDTO auditRecord in auditLog.AuditRecords)
                {
                    // Each record becomes one caret-terminated segment, e.g.
                    // ColumnName:Amount-OriginalValue:10-NewValue:20^. A null value concatenates
                    // as empty text.
                    stringBuilder.Append("ColumnName:" + auditRecord.ColumnName + "-OriginalValue:" + auditRecord.OriginalValue + "-NewValue:" + auditRecord.NewValue + "^");
                }

                // Formatting with {0} calls ToString on the builder, so the summary keeps the
                // trailing caret after the last record.
                auditLog.SerializedAuditRecords = string.Format("{0}", stringBuilder);
            }
            catch { }
        }

        #endregion AuditLogDTO Related Extensions

        #region AuditTrailDTO Related Extensions

        /// <summary>
        /// Same steps as the AuditLogDTO overload, except that the XML is read from XmlPayload.
        /// </summary>
        public static void FlattenAuditInfo(this AuditTrailDTO auditTrail)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(auditTrail.XmlPayload)) return;
                if (!auditTrail.XmlPayload.StartsWith("<?xml")) return;

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AuditInfoWrapper));
                AuditInfoWrapper auditInfoWrapper = (AuditInfoWrapper)xmlSerializer.Deserialize(new StringReader(auditTrail.XmlPayload));
                if (auditInfoWrapper.AuditInfoCollection == null || !auditInfoWrapper.AuditInfoCollection.Any()) return;

                auditTrail.AuditRecords = auditInfoWrapper.AuditInfoCollection.Select(r => new AuditRecordDTO()
                {
                    ColumnName = r.ColumnName,
                    OriginalValue = r.OriginalValue,
                    NewValue = r.NewValue
                }).ToList();
                if (auditTrail.AuditRecords == null || !auditTrail.AuditRecords.Any()) return;

                StringBuilder stringBuilder = new StringBuilder();
                foreach (AuditRecordDTO auditRecord in auditTrail.AuditRecords)
                {
                    stringBuilder.Append("ColumnName:" + auditRecord.ColumnName + "-OriginalValue:" + auditRecord.OriginalValue + "-NewValue:" + auditRecord.NewValue + "^");
                }

                auditTrail.SerializedAuditRecords = string.Format("{0}", stringBuilder);
            }
            catch { }
        }

        #endregion AuditTrailDTO Related Extensions
    }
}
