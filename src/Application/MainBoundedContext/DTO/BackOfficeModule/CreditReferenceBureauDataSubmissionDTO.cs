/*
 * Describes one credit reference bureau data submission by data kind, submission type and next
 * submission date.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class CreditReferenceBureauDataSubmissionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public byte DataReference { get; set; }

        public string DataReferenceDescription
        {
            // Casts the stored byte to CreditReferenceBureauDataReferenceType and passes it to
            // EnumHelper.GetDescription. With no setter, the value is computed on every read.
            get { return EnumHelper.GetDescription((CreditReferenceBureauDataReferenceType)DataReference); }
        }

        public byte SubmissionType { get; set; }

        public DateTime NextSubmissionDate { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
