/*
 * Pause overlay shown over the board. Resume closes only the overlay, Restart reloads the puzzle
 * through Main.LoadPuzzle, and Levels closes both the overlay and the board before opening level
 * select. The music and sound toggles flip settings through Views and redraw the icons from the
 * save. Back behaves like the Levels button.
 */
using System;
using System.Linq.Expressions;
using Assets.Scripts.Analytics;
using Gamelogic;

namespace Assets.Scripts.View.Handler
{
    public class PauseViewHandler : AbstractViewHandler
    {
        public override Expression<Func<object>> propertyExpression
        {
            get { return () => PauseView.IsVisible; }
        }

        public override bool OnBackButton()
        {
            OpenLevelsView();
            return true;
        }

        public void Open()
        {
            OpenSelf();
            binding.SetOnClick(() => PauseView.Levels, OpenLevelsView);
            // Resume is a plain Close, so the board stays underneath.
            binding.SetOnClick(() => PauseView.Resume, Close);
            binding.SetOnClick(() => PauseView.Restart, Restart);
            binding.SetOnClick(() => PauseView.ToggleMusic, ToggleMusic);
            binding.SetOnClick(() => PauseView.ToggleSound, ToggleSound);


            UpdateSoundIcons();
        }

        private void Restart()
        {
            Close();
            Singleton<AnalyticsInst>.Instance.LogScreen("Restart on level " + Singleton<Main>.Instance.LevelKey);
            Singleton<Main>.Instance.LoadPuzzle();
        }

        private void OpenLevelsView()
        {
            Close();
            // Close, not Hide, so the board's puzzle cells are despawned.
            Views.boardViewHandler.Close();
            Views.levelsViewHandler.Open();
        }

        private void ToggleMusic()
        {
            Views.ToggleMusic();
            UpdateSoundIcons();
        }

        private void ToggleSound()
        {
            Views.ToggleSound();
            UpdateSoundIcons();
        }

        private void UpdateSoundIcons()
        {
            // Each icon is shown while its setting is off.
            binding.SetVisible(() => PauseView.IsMusicOff, save.isMusicOff);
            binding.SetVisible(() => PauseView.IsSoundOff, save.isSoundOff);
        }
    }
}
