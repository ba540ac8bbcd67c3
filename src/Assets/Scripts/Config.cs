/*
 * Plain data records for grid cells: JsonCell holds shape, side, mode and mirroring, and
 * RectPointCell pairs shape, side and mirroring with a grid point.
 */
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;

namespace Assets.Scripts
{
    public class JsonCell
    {
        public Shape shape;
        public Side side;
        public Mode mode;
        public bool isMirrored;
    }

    public class RectPointCell
    {
        public RectPoint point;
        public Shape shape;
        public Side side;
        public bool isMirrored;
    }
}
