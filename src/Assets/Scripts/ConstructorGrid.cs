/*
 * Builds an 8 by 7 grid of puzzle cells when Main is in editor mode, and turns left clicks into
 * cell choices. CreateGrid centres a rect map of 256-unit cells, multiplied by scale, inside
 * Main's screen rect. It then instantiates one cell per point under root and hands out Shape
 * values one per cell in the grid's iteration order. Update maps the mouse through the same map
 * back to a point and passes that cell to Main.Instance.OnChooseElement.
 */
using Assets.MeldeFen.Common.Utils;
using Gamelogic;
using Gamelogic.Grids;
using Gamelogic.Grids.Examples;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    public class ConstructorGrid : Gamelogic.Singleton<ConstructorGrid>
    {
        public IMap3D<RectPoint> map;
        public PuzzleCell cellPrefab;
        public GameObject root;
        public RectGrid<PuzzleCell> grid;
        public float scale = 1;
        
        void Start()
        {
            // grid and map are assigned only on this path.
            if( Main.Instance.IsEditorMode )
                grid = CreateGrid(8, 7);
        }

        RectGrid<PuzzleCell> CreateGrid(int width, int height)
        {
            var grid = RectGrid<PuzzleCell>.Rectangle(width, height);
            map = new RectMap(new Vector2(256 * scale, 256 * scale))
                .WithWindow(Main.Instance.ScreenRect)
                .AlignMiddleCenter(grid)
                .To3DXY();

            // A cell takes the value at its position in iteration order, so cells beyond the
            // number of Shape values keep Shape.None.
            var shapesEnum = EnumUtil.GetValues<Shape>().ToList();
            var shapeIndex = 0;

            foreach (var point in grid)
            {
                var cell = Instantiate(cellPrefab);
                cell.scale = scale;

                var pos = map[point];

                cell.transform.parent = root.transform;
                cell.transform.localScale = new Vector3(scale, scale, 1);
                cell.transform.localPosition = pos;

                // Parsed as (GetColor4() % 4) * 4, so the palette index is 0, 4, 8 or 12; a
                // GetColor4 of 3 picks index 12.
                cell.Color = ExampleUtils.Colors[point.GetColor4() % 4 * 4];
                cell.name = point.ToString();
                cell.HighlightOn = false;
                cell.Shape = Shape.None;
                if (shapesEnum.Count > shapeIndex)
                    cell.Shape = shapesEnum[shapeIndex];

                grid[point] = cell;

                shapeIndex++;
            }

            return grid;
        }

        void Update()
        {
            if (!this.gameObject.activeSelf) return;

            if (Input.GetMouseButtonDown(0))
            {
                Vector3 worldPosition 
                    = GridBuilderUtils.ScreenToWorld(root, Input.mousePosition);

                // The map returns a point for any position, even off the board, hence the Contains
                // check before indexing the grid.
                var point = map[worldPosition];
                if( grid.Contains(point))
                    Main.Instance.OnChooseElement(grid[point]);
            }
        }
    }
}
