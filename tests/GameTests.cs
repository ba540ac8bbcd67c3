/*
 * Plays through the Main scene with Play sessions. Each test starts the scene, often from save
 * data built by Play.Save out of extra JSON fields and a list of level numbers, then runs
 * commands. It asserts on the show dump, on the printed output, on the shared Main.Instance.save
 * and on the save file. The tests cover the title switches and rate request, paging of the level
 * list, dragging tiles and winning, the tutorial arrow, hints, pause, the win screen, the end of
 * the list, the shop, the back key and exception reporting.
 */
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Prime31;
using System.Collections.Generic;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Read on each access, so it follows the save of the session now running.
    /// </summary>
    private static Assets.Scripts.Domain.Save Save { get { return Main.Instance.save; } }

    [Fact]
    public void TitleSwitchesAreSavedAndRateUsStopsLaterRequests()
    {
        var session = Play.Start("Main");
        session.Run("click Canvas/TitleView/ToggleMusic");
        // The click's output is joined to the dump so that both are searched.
        var shown = session.Run("click Canvas/TitleView/ToggleSound") + session.Run("show");
        Assert.Contains("IsMusicOff: visible", shown);
        Assert.Contains("IsSoundOff: visible", shown);
        Assert.True(SoundController.Instance.GameBgMusic.mute);
        // The switches must already be written to the save file on disk.
        Assert.Contains("\"isMusicOff\":true,\"isSoundOff\":true", File.ReadAllText(Play.SavePath));

        session.Run("click Canvas/TitleView/Rate");
        Assert.Contains("RateUsView", session.Run("show"));
        // Cancel closes the view without setting isRateRequestOff; the Rate button must both call
        // OpenURL and set it, and later Rate clicks then must not open the view.
        session.Run("click Canvas/RateUsView/Cancel");
        Assert.False(Save.isRateRequestOff);
        session.Run("click Canvas/TitleView/Rate");
        Assert.Contains("Application.OpenURL https://play.google.com/", session.Run("click Canvas/RateUsView/Rate"));
        Assert.True(Save.isRateRequestOff);
        Assert.DoesNotContain("RateUsView", session.Run("show"));

        Assert.Contains("LevelsView", session.Run("click Canvas/TitleView/Play"));
    }

    [Fact]
    public void TheLevelListPagesMarksAndOpensOnlyUnlockedLevels()
    {
        // Levels 1, 2, 3, 5 and 20 are in the save. The expected cells imply a grid four tiles
        // wide: (x, y) is level 4y + x + 1. So (3, 0) is #4, (1, 1) is #6, (2, 1) is #7 and (3, 4)
        // is #20, and a page holds 20 levels.
        var session = Play.Start("Main", Play.Save("", 1, 2, 3, 5, 20));
        var shown = session.Run("click Canvas/TitleView/Play") + session.Run("show");
        Assert.Contains("PageText: \"1/2\"", shown);
        Assert.EndsWith("#4 new", Play.Cell(shown, 3, 0));
        Assert.EndsWith("#6 new", Play.Cell(shown, 1, 1));
        Assert.EndsWith("closed new", Play.Cell(shown, 2, 1));
        Assert.EndsWith("#20", Play.Cell(shown, 3, 4));

        session.Run("click Canvas/LevelsView/PrevPage");
        session.Run("click Canvas/LevelsView/NextPage");
        shown = session.Run("click Canvas/LevelsView/NextPage") + session.Run("show");
        Assert.Contains("PageText: \"2/2\"", shown);
        Assert.EndsWith("#21", Play.Cell(shown, 0, 0));
        Assert.EndsWith("closed", Play.Cell(shown, 1, 0));

        // On page 2, (1, 0) is #22 and closed, so the tap keeps the list; (0, 0) is #21, which
        // opens a board titled 1-21.
        session.Run("tap 1 0");
        Assert.Contains("[LevelsView]", session.Run("show"));
        session.Run("tap 0 0");
        Assert.Contains("Text: \"1-21\"", session.Run("show"));
    }

    [Fact]
    public void DraggingSwapsFreeTilesAndASolvedBoardIsRecordedOnceAndWon()
    {
        // Play.Save adds "gamesPlayed":3 to the save fields; the win must raise it to 4.
        var session = Play.Start("Main", Play.Save("\"gamesPlayed\":3", 1, 2, 3, 4, 5));
        session.Run("click Canvas/TitleView/Play");
        // By the four-wide layout, (0, 1) is level 5, recorded later as "1-5".
        session.Run("tap 0 1");
        var shown = session.Run("show");
        // A Fixed, locked tile can't be swapped: dragging onto it and from it must leave both (0,
        // 1) and (1, 1) as they were.
        Assert.Equal("(0, 1) Corner Up Fixed locked", Play.Cell(shown, 0, 1));
        Assert.StartsWith("(0, 0) Tee Right Normal", Play.Cell(shown, 0, 0));

        session.Run("drag 0 1 1 1");
        session.Run("drag 1 1 0 1");
        shown = session.Run("show");
        Assert.StartsWith("(0, 1) Corner Up Fixed", Play.Cell(shown, 0, 1));
        Assert.StartsWith("(1, 1) Corner Left Normal", Play.Cell(shown, 1, 1));

        // Swapping (0, 0) and (1, 1) exchanges the Corner and the Tee, and the corner turns
        // connected; the next swap completes the board and prints WIN.
        session.Run("drag 0 0 1 1");
        shown = session.Run("show");
        Assert.StartsWith("(0, 0) Corner Left Normal connected", Play.Cell(shown, 0, 0));
        Assert.StartsWith("(1, 1) Tee Right Normal", Play.Cell(shown, 1, 1));
        Assert.DoesNotContain("WIN", shown);

        Assert.Contains("WIN", session.Run("drag 1 0 2 1"));
        // The win view must appear only after about 1.5 seconds of simulated time.
        Assert.DoesNotContain("[WinView]", session.Run("show"));
        Assert.Contains("[WinView]", session.Run("wait 1.5") + session.Run("show"));
        Assert.Equal(4, Save.gamesPlayed);
        Assert.Equal(1, Save.completed.Keys.Count(k => k == "1-5"));

        session.Run("click Canvas/WinView/OpenLevelsView");
        session.Run("tap 0 1");
        // Replaying level 5 through LoadSolution counts another game (5), but the completed
        // entries stay at five, one each for levels 1 to 5.
        session.Run("call LoadSolution");
        Assert.Equal(5, Save.gamesPlayed);
        Assert.Equal(5, Save.completed.Count);
    }

    [Fact]
    public void LevelOneShowsTheTutorialArrowUntilTheBoardCloses()
    {
        var session = Play.Start("Main");
        session.Run("click Canvas/TitleView/Play");
        session.Run("tap 0 0");
        // The arrow's x must change within half a second of simulated time, so the arrow moves
        // over time.
        var arrow = Main.Instance.arrow.transform;
        Assert.True(arrow.gameObject.activeSelf);
        var x = arrow.position.x;
        session.Run("wait 0.5");
        Assert.NotEqual(x, arrow.position.x);

        // Escape opens the pause view; leaving from there for the list must hide the arrow.
        session.Run("key Escape");
        session.Run("click Canvas/PauseView/Levels");
        Assert.False(arrow.gameObject.activeSelf);
    }

    [Fact]
    public void AHintFliesATileToItsPlaceFixesItAndSpendsOneHint()
    {
        var session = Play.Start("Main", Play.Save("\"hints\":2", 1));
        session.Run("click Canvas/TitleView/Play");
        session.Run("tap 1 0");
        // UseHint toggles the message: the first click shows it, the second hides it.
        session.Run("click Canvas/BoardView/UseHint");
        Assert.Contains("IsMessageVisible: visible", session.Run("show"));
        session.Run("click Canvas/BoardView/UseHint");
        Assert.Contains("IsMessageVisible: hidden", session.Run("show"));

        // The third UseHint and a tap on (1, 1) spend a hint at once (2 − 1 = 1), while the tile
        // still sits at (1, 1) until its flight ends.
        session.Run("click Canvas/BoardView/UseHint");
        session.Run("tap 1 1");
        var shown = session.Run("show");
        Assert.Contains("HintsNumber: \"1\"", shown);
        Assert.StartsWith("(1, 1) Corner Left Normal", Play.Cell(shown, 1, 1));

        // After one simulated second the tile is expected at (0, 0), fixed and locked, which
        // completes level 1.
        shown = session.Run("wait 1") + session.Run("show");
        Assert.Contains("WIN", shown);
        Assert.Equal("(0, 0) Corner Left Fixed connected locked", Play.Cell(shown, 0, 0));
        Assert.Equal(1, Save.hints);
    }

    [Fact]
    public void PauseResumesRestartsTogglesAndLeavesForTheList()
    {
        var session = Play.Start("Main", Play.Save("", 1, 2));
        session.Run("click Canvas/TitleView/Play");
        session.Run("tap 2 0");
        var stored = Play.Cells(session.Run("show"));
        // The drag changes the board after the snapshot; Restart must bring back the snapshot's
        // layout.
        session.Run("drag 0 0 1 0");
        session.Run("click Canvas/BoardView/Pause");
        session.Run("click Canvas/PauseView/ToggleSound");
        Assert.Contains("IsSoundOff: visible", session.Run("show"));
        // The pause view's sound switch writes to the same Save as the title's switch.
        Assert.True(Save.isSoundOff);

        session.Run("click Canvas/PauseView/Resume");
        Assert.DoesNotContain("[PauseView]", session.Run("show"));
        session.Run("click Canvas/BoardView/Pause");
        session.Run("click Canvas/PauseView/Restart");
        var shown = session.Run("show");
        Assert.Equal(stored.Select(c => c.Substring(0, 20)), Play.Cells(shown).Select(c => c.Substring(0, 20)));

        session.Run("click Canvas/BoardView/Pause");
        shown = session.Run("click Canvas/PauseView/Levels") + session.Run("show");
        Assert.Contains("[LevelsView]", shown);
        // Leaving for the list removes the board's grid from the scene.
        Assert.DoesNotContain("[Grid]", shown);
    }

    [Fact]
    public void TheWinScreenLightsLettersBreaksTheBoardAndGoesOn()
    {
        // Starts at 14 games played; later gamesPlayed is set to 19 before another win, and Next
        // then must open the rate view.
        var session = Play.Start("Main", Play.Save("\"gamesPlayed\":14", 1));
        session.Run("click Canvas/TitleView/Play");
        session.Run("tap 1 0");
        // Takes the first key the grid enumerates and looks up its object, to watch one tile.
        var cell = Main.Instance.grid[Main.Instance.grid.First()].transform;
        var home = cell.localPosition;
        // This drag completes level 1. At 1.9 s the watched tile must sit 50 units left of and
        // below its home. After 0.4 s more, it must be back home and the win word's colouring must
        // have changed.
        session.Run("drag 0 0 1 1");
        session.Run("wait 1.9");
        Assert.Equal(home.x - 50, cell.localPosition.x, 1);
        Assert.Equal(home.y - 50, cell.localPosition.y, 1);
        var word = session.Run("show").Split('\n').Single(l => l.StartsWith("  Text:"));
        Assert.Contains("<color=#7FCC5AFF>", word);
        session.Run("wait 0.4");
        Assert.NotEqual(word, session.Run("show").Split('\n').Single(l => l.StartsWith("  Text:")));
        Assert.Equal(home.x, cell.localPosition.x, 1);
        Assert.Equal(home.y, cell.localPosition.y, 1);

        // The tapped tile (1, 0) was level 1-2, so Next opens 1-3 and shows an interstitial ad on
        // the way.
        var next = session.Run("click Canvas/WinView/Next");
        Assert.Contains("InterstitialAd.Show", next);
        Assert.Contains("Text: \"1-3\"", session.Run("show"));

        Save.gamesPlayed = 19;
        session.Run("call LoadSolution");
        session.Run("wait 1.5");
        Assert.Contains("[RateUsView]", session.Run("click Canvas/WinView/Next") + session.Run("show"));
    }

    [Fact]
    public void AfterTheLastLevelNextOpensTheList()
    {
        // All 23 levels are in the save; on page 2, (3, 0) is #24 and (0, 1) is #25.
        var session = Play.Start("Main", Play.Save("", Enumerable.Range(1, 23).ToArray()));
        session.Run("click Canvas/TitleView/Play");
        session.Run("click Canvas/LevelsView/NextPage");
        session.Run("tap 3 0");
        session.Run("call LoadSolution");
        session.Run("wait 1.5");
        session.Run("click Canvas/WinView/Next");
        var shown = session.Run("show");
        Assert.Contains("[LevelsView]", shown);
        Assert.DoesNotContain("[BoardView]", shown);
        Assert.EndsWith("#24", Play.Cell(shown, 3, 0));
        // After the win, #25 is still shown closed and tapping it leaves the list open.
        Assert.EndsWith("closed", Play.Cell(shown, 0, 1));
        session.Run("tap 0 1");
        Assert.Contains("[LevelsView]", session.Run("show"));
    }

    [Fact]
    public void TheShopGivesTheFreeHintOnceADayAndOnlyPaidPurchasesAddLots()
    {
        var session = Play.Start("Main", Play.Save("\"hints\":0", 1));
        session.Run("click Canvas/TitleView/Play");
        session.Run("click Canvas/LevelsView/OpenShopView");
        var shown = session.Run("show");
        Assert.Contains("Lot2Text: \"35 hints*\"", shown);
        Assert.Contains("Lot2Price: \"$4.99\"", shown);
        Assert.Contains("Lot5Price: \"FREE\"", shown);

        // The paid lot only logs an unpaid purchase request and adds nothing; the FREE lot adds
        // one hint and closes the shop.
        Assert.Contains("GoogleIAB.purchaseProduct com.meldefen.connect.hints2: unpaid", session.Run("click Canvas/ShopView/BuyLot2"));
        Assert.Equal(0, Save.hints);
        session.Run("click Canvas/ShopView/BuyLot5");
        Assert.Equal(1, Save.hints);
        Assert.DoesNotContain("[ShopView]", session.Run("show"));

        session.Run("click Canvas/LevelsView/OpenShopView");
        // Once taken, the free lot reads "tomorrow" and a second tap adds nothing.
        Assert.Contains("Lot5Text: \"tomorrow\"", session.Run("show"));
        session.Run("click Canvas/ShopView/BuyLot5");
        Assert.Equal(1, Save.hints);

        // Raising purchaseSucceeded for hints2 must add its 35 hints (1 + 35 = 36), turn ads off
        // and close the shop.
        GoogleIABManager.purchaseSucceeded(new GooglePurchase(new Dictionary<string, object> { { "productId", "com.meldefen.connect.hints2" } }));
        Assert.Equal(36, Save.hints);
        Assert.True(Save.isAdsOff);
        Assert.DoesNotContain("[ShopView]", session.Run("show"));
    }

    [Fact]
    public void BackClosesEachScreenInTurnAndQuitsFromTheTitle()
    {
        var session = Play.Start("Main", Play.Save("", 1));
        session.Run("click Canvas/TitleView/Play");
        session.Run("tap 1 0");
        session.Run("click Canvas/BoardView/UseHint");
        // The first Escape only hides the hint message. Each later Escape closes the top screen:
        // the shop, then the board into pause, then pause into the list.
        session.Run("key Escape");
        var shown = session.Run("show");
        Assert.Contains("IsMessageVisible: hidden", shown);
        Assert.DoesNotContain("[PauseView]", shown);

        session.Run("click Canvas/BoardView/OpenShopView");
        session.Run("key Escape");
        Assert.DoesNotContain("[ShopView]", session.Run("show"));
        session.Run("key Escape");
        Assert.Contains("[PauseView]", session.Run("show"));
        session.Run("key Escape");
        Assert.Contains("[LevelsView]", session.Run("show"));

        session.Run("tap 1 0");
        session.Run("call LoadSolution");
        session.Run("wait 1.5");
        // From the win screen Escape goes to the list, and from the list to the title. With the
        // rate view open over the title, Escape closes that view first, and only the next Escape
        // ends the session.
        session.Run("key Escape");
        Assert.Contains("[LevelsView]", session.Run("show"));
        session.Run("key Escape");
        Assert.Contains("[TitleView]", session.Run("show"));
        session.Run("click Canvas/TitleView/Rate");
        session.Run("key Escape");
        Assert.DoesNotContain("[RateUsView]", session.Run("show"));
        Assert.False(session.Ended);
        session.Run("key Escape");
        Assert.True(session.Ended);
    }

    [Fact]
    public void AnExceptionIsReportedToAnalytics()
    {
        var session = Play.Start("Main");
        // LoadSolution with no level open must throw a NullReferenceException that reaches
        // analytics as a logged exception.
        var output = session.Run("call LoadSolution");
        Assert.Contains("GoogleAnalyticsV3.LogException Exception_NullReferenceException", output);
    }
}
