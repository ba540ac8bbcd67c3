using Gamelogic.Grids;

namespace Assets.Scripts
{
    /// <summary>
    /// Board input: in game tiles are dragged and swapped, in the editor cells are selected.
    /// </summary>
    public interface IMouseHandler
    {
        void OnMouseDown(RectPoint point);

        void OnMouseMove();

        void OnMouseUp();

        void OnRightMouseDown();
    }
}
