/*
 * Holds an asset finance order header with its supplier, an optional loan disbursement queue link
 * and a sequential id that is also shown zero-padded.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class AssetFinanceOrderDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public string DocumentReferenceNumber { get; set; }

        public int SequentialId { get; set; }

        /// <summary>
        /// The "D6" format pads to at least six digits. E.g. 42 gives "000042", while 1234567 keeps
        /// all seven digits.
        /// </summary>
        public string PaddedSerialNumber
        {
            get { return SequentialId.ToString("D6"); }
        }

        public Guid SupplierId { get; set; }

        public Guid? LoanDisbursementQueueId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
