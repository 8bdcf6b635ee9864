/*
 * Creates a GoodsReceivedNote by calling GenerateNewIdentity and copying each of the twelve
 * arguments onto its matching property unchanged; ReferenceNumber, AuthorizedDate and the Supplier
 * navigation are not arguments and keep their defaults of zero, null and null.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsReceivedNoteAgg
{
    public static class GoodsReceivedNoteFactory
    {
        public static GoodsReceivedNote CreateGoodsReceivedNote(Guid supplierId, Guid branchId, Guid? locationId, byte recordStatus, byte status, string remarks, bool isPaid, string documentNumber, string fileName, string fileTitle, string fileDescription, string fileMIMEType)
        {
            var goodsReceivedNote = new GoodsReceivedNote();

            goodsReceivedNote.GenerateNewIdentity();

            goodsReceivedNote.SupplierId = supplierId;

            goodsReceivedNote.BranchId = branchId;

            goodsReceivedNote.LocationId = locationId;

            goodsReceivedNote.RecordStatus = recordStatus;

            goodsReceivedNote.Status = status;

            goodsReceivedNote.Remarks = remarks;

            // This is the note-level flag; each GoodsReceivedNoteItem carries its own IsPaid that
            // this factory does not touch.
            goodsReceivedNote.IsPaid = isPaid;

            goodsReceivedNote.DocumentNumber = documentNumber;

            goodsReceivedNote.FileName = fileName;

            goodsReceivedNote.FileTitle = fileTitle;

            goodsReceivedNote.FileDescription = fileDescription;

            goodsReceivedNote.FileMIMEType = fileMIMEType;

            return goodsReceivedNote;
        }
    }
}
