/*
 * Wraps the single transaction returned by a status query under a transaction member.
 */
namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    public class InterswitchTransactionQueryStatusDTO
    {
        public InterswitchTransactionDTO transaction { get; set; }
    }
}
