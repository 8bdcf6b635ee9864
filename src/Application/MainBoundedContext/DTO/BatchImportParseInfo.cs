/*
 * Collects the outcome of parsing an import: typed lists of matched customers, refund batch
 * entries and alternate channel activation requests, and raw rows that did not match. Each list is
 * null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO
{
    public class BatchImportParseInfo
    {
        public List<Application.MainBoundedContext.DTO.AccountsModule.AlternateChannelActivationRequestDTO> MatchedCollection10 { get; set; }

        public List<Application.MainBoundedContext.DTO.RegistryModule.CustomerDTO> MatchedCollection4 { get; set; }

        public List<Application.MainBoundedContext.DTO.BackOfficeModule.RefundBatchEntryDTO> MatchedCollection8 { get; set; }

        public List<BatchImportEntryWrapper> MismatchedCollection { get; set; }
    }
}
