namespace Assets.Scripts
{
    /// <summary>
    /// Each name is a key of parts.json, which gives the shape's pins and sprites.
    /// </summary>
    public enum Shape
    {
        None,
        End,
        Line,
        Corner,
        Tee,
        Cross,
        Jog
    }
}
