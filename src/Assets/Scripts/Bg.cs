namespace Assets.Scripts
{
    /// <summary>
    /// Each name is a sprite name of the cell backgrounds.
    /// </summary>
    public enum Bg
    {
        Bg1,
        Bg2,
        Bg3,
        Bg4,
        Bg5
    }
}
