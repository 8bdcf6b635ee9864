using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// BankersChequeBook
    /// </summary>
    public interface IBankersChequeBookAppService
    {
        /// <summary>
        /// Add a new BankersChequeBook.
        /// </summary>
        /// <param name="bankersChequeBookDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        BankersChequeBookDTO AddNewBankersChequeBook(BankersChequeBookDTO bankersChequeBookDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Add a new BankersChequeBook and Commissions.
        /// </summary>
        /// <param name="bankersChequeBookDTO"></param>
        /// <param name="commissionDTOs"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        BankersChequeBookDTO AddNewBankersChequeBook(BankersChequeBookDTO bankersChequeBookDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// Update a BankersChequeBook.
        /// </summary>
        /// <param name="bankersChequeBookDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        bool UpdateBankersChequeBook(BankersChequeBookDTO bankersChequeBookDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Update a BankersChequeBook and Commissions.
        /// </summary>
        /// <param name="bankersChequeBookDTO"></param>
        /// <param name="commissionDTOs"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        bool UpdateBankersChequeBook(BankersChequeBookDTO bankersChequeBookDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// Write a BankersChequeBook.
        /// </summary>
        /// <param name="bankersChequeLeafDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        bool WriteChequeLeaf(BankersChequeLeafDTO bankersChequeLeafDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Print a BankersChequeBook.
        /// </summary>
        /// <param name="bankersChequeLeafDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        bool PrintChequeLeaf(BankersChequeLeafDTO bankersChequeLeafDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Flag a BankersChequeBook.
        /// </summary>
        /// <param name="bankersChequeLeafDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        bool FlagChequeLeaf(BankersChequeLeafDTO bankersChequeLeafDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// List all BankersChequeBook
        /// </summary>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        List<BankersChequeBookDTO> FindBankersChequeBooks(ServiceHeader serviceHeader);

        /// <summary>
        /// Searching BankersChequeBook with criteria
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        PageCollectionInfo<BankersChequeBookDTO> FindBankersChequeBooks(String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Searching BankersChequeBooks with criteria and branches
        /// </summary>
        /// <param name="branchIds"></param>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        PageCollectionInfo<BankersChequeBookDTO> FindBankersChequeBooks(List<Guid> branchIds, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Find BankersChequeBook
        /// </summary>
        /// <param name="bankersChequeBookId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        BankersChequeBookDTO FindBankersChequeBook(Guid bankersChequeBookId, ServiceHeader serviceHeader);

        /// <summary>
        /// Find BankersChequeLeaf
        /// </summary>
        /// <param name="bankersChequeLeafId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        BankersChequeLeafDTO FindBankersChequeLeaf(Guid bankersChequeLeafId, ServiceHeader serviceHeader);

        /// <summary>
        /// List all BankersChequeLeaf
        /// </summary>
        /// <param name="bankersChequeBookId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        List<BankersChequeLeafDTO> FindBankersChequeLeaves(Guid bankersChequeBookId, ServiceHeader serviceHeader);

        /// <summary>
        /// Searching BankersChequeLeaves with criteria
        /// </summary>
        /// <param name="bankersChequeBookId"></param>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        PageCollectionInfo<BankersChequeLeafDTO> FindBankersChequeLeaves(Guid bankersChequeBookId, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Find Commissions by BankersChequeBookId
        /// </summary>
        /// <param name="bankersChequeBookId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        List<CommissionDTO> FindCommissions(Guid bankersChequeBookId, ServiceHeader serviceHeader);

        /// <summary>
        /// Find Cached Commissions by BankersChequeBookId
        /// </summary>
        /// <param name="bankersChequeBookId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        List<CommissionDTO> FindCachedCommissions(Guid bankersChequeBookId, ServiceHeader serviceHeader);

        /// <summary>
        /// Update Commissions of an BankersChequeBook
        /// </summary>
        /// <param name="bankersChequeBookId"></param>
        /// <param name="commissions"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        bool UpdateCommissions(Guid bankersChequeBookId, List<CommissionDTO> commissions, ServiceHeader serviceHeader);
    }
}
