namespace RENTAREL
{
    /// <summary>
    /// A wall's kind (CubeCtrl): a plain wall, or one that raises the car's gun to two or three.
    /// </summary>
    public enum CubeType
    {
        nomalWall,
        doubleGunWall,
        threeGunWall
    }
}
