/*
 * Declares one class per interface screen, each with static object fields named after that
 * screen's visibility flag, buttons, texts and counters. No code in these classes assigns or reads
 * the fields, so each starts as null. Names repeat across classes, such as IsVisible in every
 * class and OpenShopView in both LevelsView and BoardView. Each field must therefore be reached
 * through its class name.
 */
using Gamelogic;
using UnityEngine;

namespace Assets.Scripts
{
    public class TitleView
    {
        /// <summary>
        /// Typed as object, so any value can be stored and a reader must cast it back.
        /// </summary>
        public static object IsVisible;
        public static object Play;
        public static object Rate;
        public static object IsViewsLoaded;
        public static object ToggleMusic;
        public static object ToggleSound;
        public static object IsSoundOff;
        public static object IsMusicOff;
        public static object CompleteText;
    }

    public class LevelsView
    {
        public static object IsVisible;
        public static object Back;
        public static object PageText;
        public static object NextPage;
        public static object PrevPage;
        public static object OpenShopView;

    }

    /// <summary>
    /// Besides visibility and pause, the board screen lists hint fields: a hint count, whether
    /// enough hints remain, and a use-hint action.
    /// </summary>
    public class BoardView
    {
        public static object IsVisible;
        public static object Pause;
        public static object UseHint;
        public static object Text;
        public static object HintsNumber;
        public static object IsMessageVisible;
        public static object HasEnoughHints;
        public static object OpenShopView;
    }

    /// <summary>
    /// PauseView repeats TitleView's music and sound fields under the same names, so each copy is
    /// reached through its own class.
    /// </summary>
    public class PauseView
    {
        public static object IsVisible;
        public static object Levels;
        public static object Resume;
        public static object Restart;
        public static object ToggleMusic;
        public static object ToggleSound;
        public static object IsSoundOff;
        public static object IsMusicOff;
    }

    /// <summary>
    /// Five shop lots follow one pattern, each with a buy field, a price and a text, numbered 1 to
    /// 5.
    /// </summary>
    public class ShopView
    {
        public static object IsVisible;
        public static object Resume;
        public static object Back;
        public static object HintsNumber;
        public static object BuyLot1;
        public static object Lot1Price;
        public static object Lot1Text;
        public static object BuyLot2;
        public static object Lot2Price;
        public static object Lot2Text;
        public static object BuyLot3;
        public static object Lot3Price;
        public static object Lot3Text;
        public static object BuyLot4;
        public static object Lot4Price;
        public static object Lot4Text;
        public static object BuyLot5;
        public static object Lot5Price;
        public static object Lot5Text;
    }

    public class RateUsView
    {
        public static object IsVisible;
        public static object Rate;
        public static object Cancel;
    }

    public class WinView
    {
        public static object IsVisible;
        public static object Next;
        public static object OpenLevelsView;
        public static object Text;
    }

    /// <summary>
    /// Editor panel fields for rotating, loading and saving as new.
    /// </summary>
    public class EditorPanelView
    {
        public static object IsVisible;
        public static object Rotate;
        public static object Load;
        public static object SaveNew;
    }
}
