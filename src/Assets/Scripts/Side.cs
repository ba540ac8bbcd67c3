namespace Assets.Scripts
{
    /// <summary>
    /// The facing of a cell; the order R, D, L, U matches the pin side indices.
    /// </summary>
    public enum Side
    {
        Right,
        Down,
        Left,
        Up
    }
}
