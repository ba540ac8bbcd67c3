/*
 * Base for the mouse handlers: grid, map and root are read from the Main singleton on every
 * access.
 */
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;

namespace Assets.Scripts
{
	public class AbstractHandler
	{
		public RectGrid<PuzzleCell> grid{get { return Singleton<Main>.Instance.grid; }}
		public IMap3D<RectPoint> map { get { return Singleton<Main>.Instance.map; } }
		public GameObject root { get { return Singleton<Main>.Instance.root; } }
	}
}
