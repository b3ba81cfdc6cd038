namespace RENTAREL
{
    /// <summary>
    /// The play state MainManager keeps. Wait is the default, so at launch the menu is not play.
    /// </summary>
    public enum GameState
    {
        Wait,       //等待(菜单)
        Runtime,    //游戏中
        Stop        //暂停或结束
    }
}
