/*
 * Runs the level-complete screen. Open binds both buttons and a random localised win word, then
 * PlayAnimation pushes the board cells apart and, 1.8 s later, slides them back. Update moves a
 * green highlight through the word every 0.4 s. Both buttons go through CloseUI, which closes the
 * board and this screen and may open the rate prompt or show an interstitial before the next view
 * opens.
 */
using System;
using System.Linq;
using Gamelogic;
using UnityEngine;
using Assets.Scripts.Analytics;
using Assets.Scripts.Ads;
using Assets.MeldeFen.Common.Utils;
using DG.Tweening;
using PathologicalGames;
using Gamelogic.Grids.Examples;
using Assets.Scripts.Controllers;
using System.Linq.Expressions;
using Gamelogic.Grids;

namespace Assets.Scripts.View.Handler
{
    public class WinViewHandler : AbstractViewHandler
    {
        public override Expression<Func<object>> propertyExpression
        {
            get
            {
                return () => WinView.IsVisible;
            }
        }

        /// <summary>
        /// Returning true tells Views.OnBackButton the press was consumed, so the application is
        /// not quit.
        /// </summary>
        public override bool OnBackButton()
        {
            OpenLevelsView();
            return true;
        }

        public void Open()
        {
            OpenSelf();
            // Restarts the highlight at the first letter, since the new word may be shorter than
            // an index left from an earlier win.
            winWordIndex = 0;
            winWord = SUtils.L(S.winWords.RandomItem());

            binding.SetOnClick(() => WinView.Next, Next);
            binding.SetOnClick(() => WinView.OpenLevelsView, OpenLevelsView);
            binding.SetText(() => WinView.Text, winWord);
            PlayAnimation();
        }

        /// <summary>
        /// Distance in local units a cell moves away from the centre line; the two durations are in
        /// seconds.
        /// </summary>
        private const int shift = 50;
        private const float moveOutDuration = .8f;
        private const float moveInDuration = .25f;

        public void PlayAnimation()
        {
            var width = Main.Instance.grid.Width;
            var height = Main.Instance.grid.Height;
            SetMoveAnimation(width, height);
            // The return trip starts well after the 0.8 s move-out ends, so each cell's position
            // is read after it has already been shifted.
            Main.Instance.StartCoroutine(UnityTimer.Start(1.8f, false, () =>
            {
                SetMoveAnimation(width, height, true);
            }));
        }

        private static void SetMoveAnimation(int width, int height, bool inverted = false)
        {
            foreach (var p in Main.Instance.grid)
            {
                var cell = Main.Instance.grid[p];

                SetMoveOutAnimation(width, p.X, cell.transform.localPosition.x, cell, (tr, endValue, duration) => tr.DOLocalMoveX(endValue, duration), inverted);

                SetMoveOutAnimation(height, p.Y, cell.transform.localPosition.y, cell, (tr, endValue, duration) => tr.DOLocalMoveY(endValue, duration), inverted);
            }

            if (inverted)
            {
                // The click is timed to the end of the 0.25 s return move.
                Main.Instance.StartCoroutine(UnityTimer.Start(moveInDuration, () =>
                {
                    SoundController.Instance.Play("wood_click");
                }));
            }
        }

        private static void SetMoveOutAnimation(int sideSize, int cellValue, float cellPos, PuzzleCell cell, Action<Transform, float, float> action, bool inverted = false)
        {
            // Example: width 4 gives border 2, so columns 0 and 1 move left and 2 and 3 move
            // right; width 5 also gives 2, so 0 and 1 go left, 3 and 4 go right, and the middle
            // column 2 stays put.
            var border = sideSize / 2;
            bool isInFirstHalf, isInSecondHalf;
            if (sideSize % 2 == 0)
            {
                isInFirstHalf = cellValue < border;
                isInSecondHalf = cellValue >= border;
            }
            else
            {
                isInFirstHalf = cellValue < border;
                isInSecondHalf = cellValue > border;
            }

            var duration = inverted ? moveInDuration : moveOutDuration;

            if (isInFirstHalf)
            {
                // The target is relative to the current position: a first-half cell at x 100 goes
                // to 50, and the inverted call later takes it from 50 back to 100.
                action(cell.transform, cellPos - shift * (inverted ? -1 : 1), duration);
            }
            if (isInSecondHalf)
            {
                action(cell.transform, cellPos + shift * (inverted ? -1 : 1), duration);
            }
        }

        private int winWordIndex;
        private float timer;

        public void Update()
        {
            timer += Time.deltaTime;
            if (timer > .4)
            {
                // Resetting to zero rather than subtracting 0.4 drops any overshoot from the
                // frame.
                timer = 0;
                ShiftGreenLetter();
            }
        }

        private void ShiftGreenLetter()
        {
            if (string.IsNullOrEmpty(winWord))
            {
                return;
            }
            var letter = winWord[winWordIndex];
            // Example for "Bravo!" at index 2: "Br" + the tagged "a" + "vo!". The clamps keep
            // Substring in range at the last letter, and the modulo below wraps index 5 back to 0.
            var letterFormat = "<color=#7FCC5AFF>" + letter + "</color>";
            binding.SetText(() => WinView.Text, winWord.Substring(0, Mathf.Clamp(winWordIndex, 0, winWord.Length))
                + letterFormat + winWord.Substring(Mathf.Clamp(winWordIndex + 1, 0, winWord.Length)));
            winWordIndex = (winWordIndex + 1) % winWord.Length;
        }

        private string winWord = "Bravo!";

        private void OpenLevelsView()
        {
            CloseUI();
            Views.levelsViewHandler.Open();
        }

        private void Next()
        {
            CloseUI();
            // With 10 levels in the pack, loadLevel 9 advances to 10 and opens the board, while
            // loadLevel 10 returns to the level list.
            if (Main.Instance.loadLevel + 1 > Main.Instance.pack.levels.Count)
            {
                Views.levelsViewHandler.Open();
            }
            else
            {
                Main.Instance.loadLevel++;
                Views.boardViewHandler.Open();
            }
        }

        private void CloseUI()
        {
            AdMob.ShowBanner();
            Views.boardViewHandler.Close();
            Close();
            // A gamesPlayed of 0 also passes both modulo checks, so each prompt fires on every
            // multiple of its interval, zero included.
            if (save.gamesPlayed % S.RATE_REQUEST_EVERY_PLAYS == 0 && !save.isRateRequestOff)
            {
                Views.rateUsViewHandler.Open();
            }
            if (save.gamesPlayed % S.SHOW_BIG_ADS_EVERY_PLAYS == 0)
            {
                AdMob.ShowInterstitial();
            }
        }
    }
}
