/*
 * Declares the service contract for mobile-to-bank terminals and their commissions. A terminal can
 * be added or updated alone or together with a list of commissions, and looked up by Guid id, by
 * business short code, in full or in pages with optional text search. Commissions can also be read
 * or updated per terminal id. Every operation takes a ServiceHeader.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IMobileToBankTerminalAppService
    {

        MobileToBankTerminalDTO AddNewMobileToBankTerminal(MobileToBankTerminalDTO mobileToBankTerminalDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike the single-argument overload, this one returns only a bool instead of the stored
        /// DTO, and takes the terminal's commissions in the same call.
        /// </summary>
        bool AddNewMobileToBankTerminal(MobileToBankTerminalDTO mobileToBankTerminalDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);

        bool UpdateMobileToBankTerminal(MobileToBankTerminalDTO mobileToBankTerminalDTO, ServiceHeader serviceHeader);

        bool UpdateMobileToBankTerminal(MobileToBankTerminalDTO mobileToBankTerminalDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);

        List<MobileToBankTerminalDTO> FindMobileToBankTerminals(ServiceHeader serviceHeader);

        PageCollectionInfo<MobileToBankTerminalDTO> FindMobileToBankTerminals(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<MobileToBankTerminalDTO> FindMobileToBankTerminals(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns matches as a list, while the FindMobileToBankTerminal overload taking the same
        /// string returns a single terminal.
        /// </summary>
        List<MobileToBankTerminalDTO> FindMobileToBankTerminalsByBusinessShortCode(string businessShortCode, ServiceHeader serviceHeader);

        MobileToBankTerminalDTO FindMobileToBankTerminal(Guid mobileToBankTerminalId, ServiceHeader serviceHeader);

        MobileToBankTerminalDTO FindMobileToBankTerminal(string businessShortCode, ServiceHeader serviceHeader);

        List<CommissionDTO> FindCommissions(Guid mobileToBankTerminalId, ServiceHeader serviceHeader);

        bool UpdateCommissions(Guid mobileToBankTerminalId, List<CommissionDTO> commissions, ServiceHeader serviceHeader);
    }
}
