/*
 * Starts scenes in the player on a temporary copy of the game's resources and checks the title
 * screen, the level designer, and that every level loads in its solved order while its stored
 * layout differs. Each test drives the session with text commands and reads the printed show
 * output.
 */
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using I2.Loc;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameStartsOnTheTitleWithAFreshSave()
    {
        var session = Play.Start("Main");
        var started = session.TakeOutput();

        Assert.Contains("GoogleAnalyticsV3.StartSession", started);
        Assert.Contains("BannerView.LoadAd", started);
        Assert.Contains("GoogleIAB.init", started);
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.True(SoundController.Instance.GameBgMusic.isPlaying);
        Assert.True(File.Exists(Play.SavePath));

        var shown = session.Run("show");
        Assert.Contains("[TitleView]", shown);
        Assert.Contains("CompleteText: \"Completed 0%\"", shown);
        Assert.Contains("IsViewsLoaded: visible", shown);
        Assert.DoesNotContain("[Panel]", shown);
    }

    [Fact]
    public void TheDesignerStartsWithLevelOneInSolutionOrder()
    {
        var shown = Play.Start("Editor").Run("show");

        Assert.Contains("[Panel]", shown);
        Assert.Contains("Text: \"Level #1\"", shown);
        // Level one's solution is two end cells facing each other, both connected.
        Assert.Equal(new[] { "(0, 0) End Right Normal connected", "(1, 0) End Left Normal connected" }, Play.Cells(shown));
    }

    [Fact]
    public void EveryLevelIsSolvedInSolutionOrderAndNotInItsStoredLayout()
    {
        var session = Play.Start("Editor");
        var count = Main.Instance.pack.levels.Count;
        // Guards the loop so that it covers at least 21 levels.
        Assert.True(count >= 21);
        for (var level = 1; level <= count; level++)
        {
            session.Run("type Canvas/Panel/InputField " + level);
            session.Run("click Canvas/Panel/EditorPanelView/Load");
            var solution = Play.Cells(session.Run("show"));
            // The loaded layout has one printed cell per stored cell, and all are connected.
            Assert.Equal(Main.Instance.pack.levels[level - 1].cells.Count, solution.Length);
            Assert.All(solution, cell => Assert.Contains("connected", cell));

            // Reloading the puzzle and tapping (0, 0) must leave some cell unconnected.
            session.Run("call LoadPuzzle");
            session.Run("tap 0 0");
            Assert.Contains(Play.Cells(session.Run("show")), cell => !cell.Contains("connected"));
        }
    }
}
