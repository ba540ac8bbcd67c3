/*
 * Title screen. It shows the completion percent, opens the loaded marker and its own view, and
 * wires Play to level select, Rate to the rate-us overlay, and the music and sound toggles. Back
 * quits the application.
 */
using System;
using System.Linq.Expressions;
using Assets.Scripts.Analytics;
using Gamelogic;
using UnityEngine;

namespace Assets.Scripts.View.Handler
{
    public class TitleViewHandler : AbstractViewHandler
    {
        public override Expression<Func<object>> propertyExpression
        {
            get { return () => TitleView.IsVisible; }
        }

        public override bool OnBackButton()
        {
            // Application.Quit has no effect in the Unity editor.
            Application.Quit();
            return true;
        }

        public void Open()
        {
            Singleton<AnalyticsInst>.Instance.LogScreen("TitleView");
            binding.SetText(() => TitleView.CompleteText, SUtils.L("completed_text", save.CompletedPercent));
            binding.Open(() => TitleView.IsViewsLoaded);
            // This does the same as the base class's OpenSelf.
            binding.Open(propertyExpression);
            binding.SetOnClick(() => TitleView.Play, Play);
            binding.SetOnClick(() => TitleView.Rate, Rate);
            binding.SetOnClick(() => TitleView.ToggleMusic, ToggleMusic);
            binding.SetOnClick(() => TitleView.ToggleSound, ToggleSound);

            UpdateSoundIcons();
        }

        private void Rate()
        {
            Views.rateUsViewHandler.Open();
        }

        private void Play()
        {
            // LevelsViewHandler.Open closes the title view itself.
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
            binding.SetVisible(() => TitleView.IsMusicOff, save.isMusicOff);
            binding.SetVisible(() => TitleView.IsSoundOff, save.isSoundOff);
        }
    }
}
