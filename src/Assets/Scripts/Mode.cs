namespace Assets.Scripts
{
    /// <summary>
    /// Rotatable and Fixed cells can neither be dragged nor swapped.
    /// </summary>
    public enum Mode
    {
        Normal,
        Rotatable,
        Fixed
    }
}
