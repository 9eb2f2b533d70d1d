namespace CalteMex.Components.PosSetupPages.Pos
{
    /// <summary>
    /// Stand-in type argument for naming IndexDataPos parameters with nameof.
    /// </summary>
    public interface IEntityCommon
    {
    }
}
