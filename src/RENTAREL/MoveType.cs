namespace RENTAREL
{
    /// <summary>
    /// How a prop moves (PropMoveCtrl): Rotate swings, move slides, rotate spins.
    /// </summary>
    public enum MoveType
    {
        Rotate,
        move,
        rotate
    }
}
