/*
 * Drives the game board screen. Open logs the level, sets the "1-N" label and the hint count, and
 * wires the buttons. It then builds the puzzle through Main, requests an interstitial ad, and on
 * level 1 shows a looping tutorial arrow. UseHint switches hint mode on, with a blinking message.
 * CancelUseHint switches it off, and OnHintUsed spends a saved hint. Close tears down the puzzle
 * cells, while Hide only hides the view.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Assets.Scripts.Ads;
using Assets.Scripts.Analytics;
using Assets.Scripts.Grid;
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;
using Gamelogic;
using UnityEngine.UI;

namespace Assets.Scripts.View.Handler
{
    public class BoardViewHandler : AbstractViewHandler
    {
        private bool isUsingHint;
        private Tween tween;

        public override Expression<Func<object>> propertyExpression
        {
            get { return () => BoardView.IsVisible; }
        }

        public bool IsUsingHint
        {
            get { return isUsingHint; }
        }

        public override bool OnBackButton()
        {
            // Back leaves hint mode first instead of pausing. Both paths return true, so the press
            // always counts as handled.
            if (IsUsingHint)
            {
                CancelUseHint();
                return true;
            }

            Views.pauseViewHandler.Open();
            return true;
        }

        public void Open()
        {
            Singleton<AnalyticsInst>.Instance.LogScreen("BoardView_" + Singleton<Main>.Instance.loadLevel);
            binding.SetText(() => BoardView.Text, "1-" + Singleton<Main>.Instance.loadLevel);

            UpdateHintsNumber();

            OpenSelf();
            binding.SetOnClick(() => BoardView.Pause, OpenPauseView);
            binding.SetOnClick(() => BoardView.UseHint, UseHint);
            binding.SetOnClick(() => BoardView.OpenShopView, Views.shopViewHandler.Open);

            Singleton<Main>.Instance.Build();
            AdMob.RequestInterstitial();

            if (Singleton<Main>.Instance.loadLevel == 1)
            {
                ShowFirstTutorial();
            }
        }

        private void ShowFirstTutorial()
        {
            var arrow = Singleton<Main>.Instance.arrow;
            arrow.gameObject.SetActive(true);

            var grid = Singleton<Main>.Instance.grid;
            // The cells follow the grid's enumeration order. The tutorial reads the first two, so
            // the grid needs at least two cells.
            var cells = grid.Select(point => grid[point]).ToList();

            var endPos = cells[1].transform.position;

            var startPos = cells[0].transform.position;
            endPos.z = -7;
            // The arrow starts on the second cell and slides along x to the first cell's x over 2
            // seconds. SetLoops(-1) repeats this until DisableArrow kills it.
            arrow.transform.position = endPos;

            arrow.transform.DOMoveX(startPos.x, 2f).SetLoops(-1);
        }

        private void DisableArrow()
        {
            var arrow = Singleton<Main>.Instance.arrow;
            arrow.gameObject.SetActive(false);
            // DOKill stops the endless arrow tween so it doesn't keep moving the hidden arrow.
            arrow.transform.DOKill();
        }

        private void OpenPauseView()
        {
            if (IsUsingHint)
            {
                CancelUseHint();
            }
            Views.pauseViewHandler.Open();
        }

        public void UpdateHintsNumber()
        {
            binding.SetText(() => BoardView.HintsNumber, save.hints.ToString());
            binding.SetVisible(() => BoardView.HasEnoughHints, save.hints > 0);
        }

        private void UseHint()
        {
            // The same button toggles hint mode, so a second press cancels it.
            if (IsUsingHint)
            {
                CancelUseHint();
                return;
            }

            Singleton<AnalyticsInst>.Instance.LogScreen("UsingHint on level " + Singleton<Main>.Instance.LevelKey);
            binding.Open(() => BoardView.IsMessageVisible);

            var msg = binding.GameObject(() => BoardView.IsMessageVisible).GetComponent<Text>();
            msg.color = Color.white;

            // Alpha fades from 1 (the white set above) to 0.3 in 0.7 s and back to 1 in 0.7 s. The
            // sequence repeats forever, one blink every 1.4 s.
            var fadeOut = DOTween.ToAlpha(() => msg.color, value => msg.color = value, 0.3f, 0.7f);
            var fadeIn = DOTween.ToAlpha(() => msg.color, value => msg.color = value, 1f, 0.7f);

            var blink = DOTween.Sequence().Append(fadeOut).Append(fadeIn);
            blink.SetLoops(-1);

            // The tween is kept so that CancelUseHint can stop it.
            tween = blink;
            isUsingHint = true;
        }

        private void CancelUseHint()
        {
            binding.Close(() => BoardView.IsMessageVisible);
            // The flag is cleared before the null check, so cancel works even if no tween was ever
            // started.
            isUsingHint = false;

            if (tween == null) return;
            tween.Kill(true);
        }

        public void OnHintUsed()
        {
            // The count is clamped to 0..999, so spending with 0 hints leaves 0 rather than -1.
            save.hints = Mathf.Clamp(save.hints - 1, 0, 999);
            save.Commit();
            CancelUseHint();
            UpdateHintsNumber();
        }

        public override void Close()
        {
            // Clearing Main.gridSetup along with the cells means the board must be rebuilt by
            // Open.
            Views.DespawnPuzzleCells(Singleton<Main>.Instance.root.transform);
            Singleton<Main>.Instance.gridSetup = null;

            DisableArrow();
            base.Close();
        }

        /// <summary>
        /// Unlike Close, this leaves the puzzle cells and Main.gridSetup in place.
        /// </summary>
        public void Hide()
        {
            base.Close();
            DisableArrow();
        }
    }
}
