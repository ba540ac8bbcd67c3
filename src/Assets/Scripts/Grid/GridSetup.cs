/*
 * Groups a board's root object, cell grid, point-to-position map and a scale that defaults to 0.5.
 */
using Gamelogic.Grids;
using UnityEngine;

namespace Assets.Scripts.Grid
{
    public class GridSetup
    {
        public GameObject root;
        public RectGrid<PuzzleCell> grid;
        public IMap3D<RectPoint> map;
        public float scale = 0.5f;
        
    }
   
}
