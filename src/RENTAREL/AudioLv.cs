namespace RENTAREL
{
    /// <summary>
    /// Indexes of AudioHandle's clips: Audio/Button, Audio/fire and Audio/die.
    /// </summary>
    public enum AudioLv
    {
        normal = 0,
        shoot = 1,
        SoldierDie = 3
    }
}
