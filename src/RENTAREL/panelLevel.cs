namespace RENTAREL
{
    /// <summary>
    /// The canvas layer a panel is placed under: the children Normal and Tips of the canvas.
    /// </summary>
    public enum panelLevel
    {
        Normal,
        Tips
    }
}
