namespace RENTAREL
{
    /// <summary>
    /// Marks the panels. BasePanel implements it; nothing calls through it.
    /// </summary>
    public interface IBasePanel
    {
    }
}
