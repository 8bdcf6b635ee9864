namespace Application.Seedwork.Assemblers
{
    /// <summary>
    /// Marks a class that assembles DTOs of type TDTO from entities of type TEntity.
    /// </summary>
    public interface IAssembler<TEntity, TDTO>
    {
    }
}
