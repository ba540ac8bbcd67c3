/*
 * Holds static references to the screen handlers, plus shared helpers. Init creates one instance
 * of each handler and must run before any of these fields is read. The back button goes to the
 * first visible handler in set, and the app quits when that handler does not consume it. The other
 * helpers persist the sound toggles and build puzzle boards from pooled cells: CreateGrid spawns
 * through SpawnPuzzleCell, and DespawnPuzzleCells returns active children to the same pool.
 */
using System;
using System.Collections.Generic;
using Gamelogic;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;
using Assets.Scripts.Controllers;
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts.Domain;
using Assets.Scripts.Grid;
using Gamelogic.Grids.Examples;
using Assets.Scripts.Analytics;
using Assets.Scripts.View.Handler;
using PathologicalGames;
using System.Linq.Expressions;

namespace Assets.Scripts
{
    public class Views
    {
        public static readonly HashSet<AbstractViewHandler> set = new HashSet<AbstractViewHandler>();

        public static ShopViewHandler shopViewHandler;
        public static RateUsViewHandler rateUsViewHandler;
        public static PauseViewHandler pauseViewHandler;
        public static TitleViewHandler titleViewHandler;
        public static LevelsViewHandler levelsViewHandler;
        public static BoardViewHandler boardViewHandler;
        public static WinViewHandler winViewHandler;

        /// <summary>
        /// Read on every access, so it follows whatever Main.Instance.save currently holds.
        /// </summary>
        private static Save save
        {
            get { return Main.Instance.save; }
        }

        public static void Init()
        {
            shopViewHandler = new ShopViewHandler();
            rateUsViewHandler = new RateUsViewHandler();
            pauseViewHandler = new PauseViewHandler();
            titleViewHandler = new TitleViewHandler();
            levelsViewHandler = new LevelsViewHandler();
            boardViewHandler = new BoardViewHandler();
            winViewHandler = new WinViewHandler();
        }

        public static void ToggleMusic()
        {
            save.isMusicOff = !save.isMusicOff;
            // The flag is committed before SoundController is told, so playback reflects the saved
            // state.
            save.Commit();
            SoundController.Instance.UpdateMusicState();
        }

        public static void ToggleSound()
        {
            save.isSoundOff = !save.isSoundOff;
            save.Commit();
            SoundController.Instance.UpdateSoundState();
        }

        public static void CloseAll()
        {
            // Loops over a copy of set, so a handler that changes set while closing does not break
            // the loop.
            set.ToList().ForEach(handler => handler.Close());
        }

        public static void OnBackButton()
        {
            // Only the first visible handler gets the press; if it returns false the loop still
            // stops and the app quits, as it also does when no handler is visible.
            foreach (var handler in set)
            {
                if (handler.IsVisible)
                {
                    var isHandled = handler.OnBackButton();
                    if (isHandled) return;
                    break;
                }
            }

            AnalyticsInst.Instance.LogScreen("ApplicationQuit, last complete " + save.LastComplete);
            Application.Quit();
        }

        public static void DespawnPuzzleCells(Transform tr)
        {
            var pooledTransforms = new List<Transform>();
            // Active children are gathered first because despawning inside this loop would change
            // childCount and shift indices; inactive children are skipped.
            for (var i = 0; i < tr.childCount; i++)
            {
                if (!tr.GetChild(i).gameObject.activeSelf)
                {
                    continue;
                }
                pooledTransforms.Add(tr.GetChild(i));
            }
            pooledTransforms.ForEach(transform => PoolManager.Pools["CommonPool"].Despawn(transform));
        }

        public static PuzzleCell SpawnPuzzleCell()
        {
            // A pooled cell can carry state from an earlier use, so every visual property is reset
            // here.
            var cell = PoolManager.Pools["CommonPool"].Spawn(Main.Instance.cellPrefab.transform).gameObject.GetComponent<PuzzleCell>();
            cell.NumberText = string.Empty;
            cell.Shape = Shape.None;
            // Random.Range with int bounds excludes the upper one, so only the first five Bg
            // values can be picked.
            cell.Bg = EnumUtil.GetValues<Bg>().ToList()[UnityEngine.Random.Range(0, 5)];
            cell.HighlightOn = false;
            cell.Mode = Mode.Normal;
            cell.transform.FindChild("IsClosed").gameObject.SetActive(false);
            cell.transform.FindChild("IsNew").gameObject.SetActive(false);
        
            return cell;
        }

        public static GridSetup CreateGrid(GameObject root, int width, int height, float scale, bool reflectByX = false,
            Action<int, PuzzleCell> cellAction = null, float cellScale = -1)
        {
            var grid = RectGrid<PuzzleCell>.Rectangle(width, height);
            IMap3D<RectPoint> map = null;
        
            if (reflectByX)
            {
                map = new RectMap(new Vector2(256 * scale, 256 * scale))
                    .ReflectAboutX()
                    .WithWindow(Main.Instance.ScreenRect)
                    .AlignMiddleCenter(grid)
                    .To3DXY();
            } else
            {
                map = new RectMap(new Vector2(256 * scale, 256 * scale))
                    .WithWindow(Main.Instance.ScreenRect)
                    .AlignMiddleCenter(grid)
                    .To3DXY();
            }

            var i = 0;

            foreach (var p in grid)
            {
                var cell = SpawnPuzzleCell();
                // A cellScale at or below zero, such as the default -1, falls back to scale; for
                // example, scale 0.5 gives 128-unit spacing and half-size cells.
                var cellSize = cellScale <= 0 ? scale : cellScale;
                cell.scale = cellSize;
                cell.UpdatePins();
                var pos = map[p];
            
                cell.transform.parent = root.transform;
                cell.transform.localScale = new Vector3(cellSize, cellSize, 1);
                cell.transform.localPosition = pos;
                // Parsed as (GetColor4() % 4) * 4, so only palette indices 0, 4, 8 and 12 are
                // used.
                cell.Color = ExampleUtils.Colors[p.GetColor4() % 4 * 4];
                cell.name = p.ToString();
            
                if (cellAction != null)
                {
                    // i counts cells in the grid's enumeration order, starting at 0.
                    cellAction(i, cell);
                }

                grid[p] = cell;
                i++;
            }

            return new GridSetup {grid = grid, map = map, scale = scale, root = root };
        }
    }
}
