/*
 * Level-select screen for Main's pack. Levels show in pages of 20 cells on a 4 by 5 grid spawned
 * under the handler's own root object, and each cell is marked playable, locked or new from the
 * save. UpdatePage rebuilds the grid on open and on each page change. Update turns a tap on a
 * numbered cell into Main.loadLevel and opens the board. The page index is not reset in Open, so
 * reopening returns to the last page viewed.
 */
using System;
using System.Linq.Expressions;
using Assets.Scripts.Analytics;
using Assets.Scripts.Controllers;
using Assets.Scripts.Domain;
using Assets.Scripts.Grid;
using Gamelogic.Grids;
using UnityEngine;
using Gamelogic;

namespace Assets.Scripts.View.Handler
{
    public class LevelsViewHandler : AbstractViewHandler
    {
        /// <summary>
        /// The root is created once per handler, and its cells are despawned before each rebuild
        /// and on Close.
        /// </summary>
        private readonly GameObject root;
        private readonly int levelsOnPage = 20;
        private GridSetup gridSetup;
        private int levelsCount;
        private int page;
        private int pages;

        public LevelsViewHandler()
        {
            root = new GameObject("_LevelsGrid");
        }

        public override Expression<Func<object>> propertyExpression
        {
            get { return () => LevelsView.IsVisible; }
        }

        public override bool OnBackButton()
        {
            Close();
            Views.titleViewHandler.Open();
            return true;
        }

        public void Open()
        {
            Singleton<AnalyticsInst>.Instance.LogScreen("LevelsView");
            Views.titleViewHandler.Close();

            OpenSelf();

            // The level count is read again on each open.
            levelsCount = Singleton<Main>.Instance.pack.levels.Count;
            Debug.Log(levelsCount);
            binding.SetOnClick(() => LevelsView.Back, () => OnBackButton());
            binding.SetOnClick(() => LevelsView.NextPage, NextPage);
            binding.SetOnClick(() => LevelsView.PrevPage, PrevPage);
            binding.SetOnClick(() => LevelsView.OpenShopView, Views.shopViewHandler.Open);

            UpdatePage();
        }

        private void UpdatePage()
        {
            // This is ceiling division: 45 levels give 2 + 1 = 3 pages, and 40 give exactly 2.
            pages = levelsCount/levelsOnPage + (levelsCount%levelsOnPage > 0 ? 1 : 0);

            Views.DespawnPuzzleCells(root.transform);
            // i is the cell index 0..19, so level = i + 1 + page*20. For example page 1, i 0 gives
            // level 21.
            gridSetup = Views.CreateGrid(root, 4, 5, 1f, true, (i, cell) =>
                {
                    var level = i + 1 + page*levelsOnPage;
                    var current = "1-"+level;
                    // For level 1 the previous key is "1-0", so level 1 is allowed by the explicit
                    // level == 1 test instead.
                    var prev = "1-"+(level-1);
                    // A level is playable if the pack has it and it is level 1, or it or the level
                    // before it is completed.
                    if (level <= levelsCount && (Singleton<Main>.Instance.save.completed.ContainsKey(current) || Singleton<Main>.Instance.save.completed.ContainsKey(prev)
                        || level == 1))
                    {
                        // Only playable cells get a number. Update relies on empty text to ignore
                        // taps on locked cells.
                        cell.NumberText = level.ToString();

                        // "New" marks a level not yet completed whose predecessor is, when level
                        // <= BiggestComplete. With BiggestComplete 10, an open level 7 is marked
                        // but level 11 is not, since 11 < 11 fails.
                        if (!Singleton<Main>.Instance.save.completed.ContainsKey(current) &&
                            Singleton<Main>.Instance.save.completed.ContainsKey(prev) &&
                            level < save.BiggestComplete + 1)
                        {
                            cell.transform.FindChild("IsNew").gameObject.SetActive(true);
                        }
                    }
                    else//since previous not completed or the pack has no such level - level is locked
                    {
                        // Locked cells show the "IsClosed" child.
                        cell.transform.FindChild("IsClosed").gameObject.SetActive(true);
                        if (level < save.BiggestComplete)//also, if previous was ever completed - make sign "new" on level
                        {     
                            cell.transform.FindChild("IsNew").gameObject.SetActive(true);
                        } 
                    }
                }, 0.7f);

            // The page label is 1-based, e.g. "2/3".
            binding.SetText(() => LevelsView.PageText, (page+1)+"/"+pages);
        }

        public override void Close()
        {
            Views.DespawnPuzzleCells(root.transform);
            base.Close();
        }

        private void NextPage()
        {
            var oldPage = page;
            // The clamp keeps page within 0..pages-1. On the last page it stays the same and no
            // rebuild happens.
            page = Mathf.Clamp(page + 1, 0, pages - 1);

            if (oldPage == page) return;

            UpdatePage();
        }

        private void PrevPage()
        {
            var oldPage = page;
            page = Mathf.Clamp(page - 1, 0, pages - 1);

            if(oldPage == page) return;

            UpdatePage();
        }

        public void Update()
        {
            // Taps pass through to nothing while the shop is open on top of this screen.
            if (Views.shopViewHandler.IsVisible) return;
            if (Input.GetMouseButtonDown(0))
            {
                // The screen position goes to world space through root, then to a grid point.
                // gridSetup is filled by UpdatePage, so Open must have run first.
                var worldMousePosition = root.ScreenToWorld(Input.mousePosition);
                var point = gridSetup.map[worldMousePosition];

                if (gridSetup.grid.Contains(point))
                {
                    var cell = gridSetup.grid[point];

                    if(string.IsNullOrEmpty(cell.NumberText))
                    {
                        return;
                    }
                    Singleton<SoundController>.Instance.Play("wood_click", 0.5f);
                    // NumberText only ever holds level.ToString(), so parsing gives back the level
                    // number.
                    var level = int.Parse(cell.NumberText);

                    Debug.Log("Level #"+level);

                    Close();

                    // loadLevel is set before the board opens because BoardViewHandler.Open reads
                    // it.
                    Singleton<Main>.Instance.loadLevel = level;
                    Views.boardViewHandler.Open();
                }
            }
        }
    }
}
