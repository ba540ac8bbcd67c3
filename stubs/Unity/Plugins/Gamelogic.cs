// Stand-in for the Gamelogic grids library (Gamelogic, Gamelogic.Grids,
// Gamelogic.Grids.Examples): only the members the game calls. A RectMap places grid points in
// a window, centred, and maps a world point back to the nearest grid point.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gamelogic
{
    /// <summary>Instance is the cached live active T, found again once destroyed; null if none.</summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get { return instance != null ? instance : (instance = FindObjectOfType<T>()); }
        }
    }

    public static class Extensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> source) { return !source.Any(); }

        /// <summary>The last item moves to the front.</summary>
        public static IEnumerable<T> RotateRight<T>(this IEnumerable<T> source)
        {
            var list = source.ToList();
            return list.Count == 0 ? list : list.Skip(list.Count - 1).Concat(list.Take(list.Count - 1));
        }

        public static void Shuffle<T>(this IList<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = UnityEngine.Random.Range(0, i + 1);
                var item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }

        public static T RandomItem<T>(this IList<T> list) { return list[UnityEngine.Random.Range(0, list.Count)]; }
    }
}

namespace Gamelogic.Grids
{
    public struct RectPoint
    {
        public RectPoint(int x, int y) : this() { X = x; Y = y; }

        public int X { get; private set; }

        public int Y { get; private set; }

        public RectPoint MoveBy(RectPoint offset) { return new RectPoint(X + offset.X, Y + offset.Y); }

        /// <summary>A colouring of four: neighbours never share a colour.</summary>
        public int GetColor4() { return (X % 2 + 2) % 2 + 2 * ((Y % 2 + 2) % 2); }

        public static bool operator ==(RectPoint a, RectPoint b) { return a.X == b.X && a.Y == b.Y; }

        public static bool operator !=(RectPoint a, RectPoint b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is RectPoint && this == (RectPoint)obj; }

        public override int GetHashCode() { return X * 397 ^ Y; }

        public override string ToString() { return "(" + X + ", " + Y + ")"; }
    }

    /// <summary>Enumerates its points row by row: y outer, x inner.</summary>
    public class RectGrid<T> : IEnumerable<RectPoint>
    {
        private readonly T[,] cells;

        private RectGrid(int width, int height) { cells = new T[width, height]; }

        public static RectGrid<T> Rectangle(int width, int height) { return new RectGrid<T>(width, height); }

        public int Width { get { return cells.GetLength(0); } }

        public int Height { get { return cells.GetLength(1); } }

        public T this[RectPoint point]
        {
            get { return cells[point.X, point.Y]; }
            set { cells[point.X, point.Y] = value; }
        }

        public bool Contains(RectPoint point) { return point.X >= 0 && point.Y >= 0 && point.X < Width && point.Y < Height; }

        public IEnumerator<RectPoint> GetEnumerator()
        {
            for (var y = 0; y < Height; y++)
                for (var x = 0; x < Width; x++)
                    yield return new RectPoint(x, y);
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public interface IMap3D<TPoint>
    {
        Vector3 this[TPoint point] { get; }

        TPoint this[Vector3 worldPoint] { get; }
    }

    public class RectMap : IMap3D<RectPoint>
    {
        private readonly Vector2 cell;
        private float ySign = 1;
        private Rect window;
        private Vector2 offset;

        public RectMap(Vector2 cellDimensions) { cell = cellDimensions; }

        public RectMap ReflectAboutX()
        {
            ySign = -1;
            return this;
        }

        public RectMap WithWindow(Rect window)
        {
            this.window = window;
            return this;
        }

        /// <summary>Places the grid's centre on the window's centre.</summary>
        public RectMap AlignMiddleCenter<T>(RectGrid<T> grid)
        {
            offset = new Vector2(window.center.x - (grid.Width - 1) * cell.x / 2, window.center.y - ySign * (grid.Height - 1) * cell.y / 2);
            return this;
        }

        public IMap3D<RectPoint> To3DXY() { return this; }

        public Vector3 this[RectPoint point]
        {
            get { return new Vector3(offset.x + point.X * cell.x, offset.y + ySign * point.Y * cell.y, 0); }
        }

        public RectPoint this[Vector3 worldPoint]
        {
            get
            {
                return new RectPoint((int)Math.Floor((worldPoint.x - offset.x) / cell.x + 0.5),
                    (int)Math.Floor(ySign * (worldPoint.y - offset.y) / cell.y + 0.5));
            }
        }
    }

    public interface IGLScriptableObject { }

    public abstract class TileCell : MonoBehaviour
    {
        public abstract Color Color { get; set; }

        public abstract Vector2 Dimensions { get; }

        public abstract void __UpdatePresentation(bool forceUpdate);

        public abstract void SetAngle(float angle);

        public abstract void AddAngle(float angle);
    }

    public static class GridBuilderUtils
    {
        /// <summary>The screen point in the root's local space.</summary>
        public static Vector3 ScreenToWorld(this GameObject root, Vector3 screenPosition)
        {
            return root.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(screenPosition));
        }
    }

    public static class GridExtensions
    {
        public static void Apply<T>(this RectGrid<T> grid, Action<T> action)
        {
            foreach (var point in grid) action(grid[point]);
        }

        public static IEnumerable<RectPoint> WhereCell<T>(this RectGrid<T> grid, Func<T, bool> predicate)
        {
            return grid.Where(point => predicate(grid[point]));
        }

        public static void SetLocalZ(this Transform transform, float z)
        {
            var p = transform.localPosition;
            transform.localPosition = new Vector3(p.x, p.y, z);
        }

        public static void SetLocalRotationZ(this Transform transform, float angle) { transform.localEulerAngles = new Vector3(0, 0, angle); }

        public static void SetScaleX(this Transform transform, float x)
        {
            var s = transform.localScale;
            transform.localScale = new Vector3(x, s.y, s.z);
        }
    }
}

namespace Gamelogic.Grids.Examples
{
    public static class ExampleUtils
    {
        public static readonly Color[] Colors = Enumerable.Range(0, 16)
            .Select(i => new Color((i % 4) / 3f, (i / 4) / 3f, 1 - (i % 4) / 3f)).ToArray();
    }
}
