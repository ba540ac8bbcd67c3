/*
 * Drives the level-editor scenes end to end through Play sessions that run text commands (type,
 * click, select, toggle, tap, rtap, key, call, wait, show). The "show" dump of the scene is parsed
 * with Play.Cell and Play.Cells. The tests cover loading a level by number, editing a selected
 * cell, the constructor a double tap opens, saving into levels.json under Play.Data/Resources, the
 * inspector calls that store puzzles and solutions, and the timing scenes.
 */
using System.IO;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

public class DesignerTests
{
    /// <summary>
    /// Read again on each access, so each check sees what the last save wrote.
    /// </summary>
    private static string LevelsJson { get { return File.ReadAllText(Path.Combine(Play.Data, "Resources", "levels.json")); } }

    [Fact]
    public void ALevelNumberLoadsThatLevelAndOneOutOfRangeKeepsTheBoard()
    {
        var session = Play.Start("Editor");
        session.Run("type Canvas/Panel/InputField 2");
        session.Run("click Canvas/Panel/EditorPanelView/Load");
        var shown = session.Run("show");
        Assert.Contains("Text: \"Level #2\"", shown);
        Assert.Contains("SizeComboBox: combo 2x2", shown);
        Assert.Equal("(0, 0) Corner Left Normal connected", Play.Cell(shown, 0, 0));

        // The whole cell list is compared with the dump taken before, so any change caused by the
        // failed load shows up.
        session.Run("type Canvas/Panel/InputField 99");
        session.Run("click Canvas/Panel/EditorPanelView/Load");
        Assert.Equal(Play.Cells(shown), Play.Cells(session.Run("show")));
    }

    [Fact]
    public void ASelectedCellIsEditedByTheCombosToggleRotateAndKeys()
    {
        var session = Play.Start("Editor");
        // The save button starts not interactable; the later check ends in "\n" so that the ", not
        // interactable" suffix can't match.
        Assert.Contains("SaveButton: button, not interactable", session.Run("show"));
        session.Run("tap 0 0");
        Assert.Contains("highlighted", Play.Cell(session.Run("show"), 0, 0));

        session.Run("select Canvas/Panel/ComboBox 4");
        session.Run("select Canvas/Panel/SideComboBox 2");
        session.Run("select Canvas/Panel/ModeComboBox 1");
        session.Run("toggle Canvas/Panel/Toggle");
        var shown = session.Run("show");
        // The four edits together must give the selected cell Tee, Left, Rotatable and mirrored,
        // while it stays connected, highlighted and locked.
        Assert.Equal("(0, 0) Tee Left Rotatable mirrored connected highlighted locked", Play.Cell(shown, 0, 0));
        Assert.Contains("SaveButton: button\n", shown);

        // Rotate turns the selected Tee from Left to Up; the right tap on (1, 0) is then expected
        // to turn it on to Right and make (1, 0) an End facing Left.
        session.Run("click Canvas/Panel/EditorPanelView/Rotate");
        Assert.StartsWith("(0, 0) Tee Up", Play.Cell(session.Run("show"), 0, 0));
        session.Run("rtap 1 0");
        shown = session.Run("show");
        Assert.StartsWith("(0, 0) Tee Right", Play.Cell(shown, 0, 0));
        Assert.StartsWith("(1, 0) End Left", Play.Cell(shown, 1, 0));
        // Delete clears the selected cell's shape to None but keeps its side Right.
        session.Run("key Delete");
        Assert.StartsWith("(0, 0) None Right", Play.Cell(session.Run("show"), 0, 0));
        // Built outside the session: PuzzleCell.Angle is expected to round 269.99 degrees to 270.
        var stripe = new GameObject("Stripe").AddComponent<tk2dSprite>();
        stripe.transform.localEulerAngles = new Vector3(0, 0, 269.99f);
        Assert.Equal(270, PuzzleCell.Angle(stripe));

        // SizeComboBox index 4 must give a board of 9 cells, 3 by 3.
        session.Run("select Canvas/Panel/SizeComboBox 4");
        Assert.Equal(9, Play.Cells(session.Run("show")).Length);
        session.Run("tap 2 2");
        session.Run("select Canvas/Panel/ComboBox 2");
        // ctrl+Delete is expected to clear every cell to None Right Normal, not just the selected
        // one.
        session.Run("key ctrl+Delete");
        Assert.All(Play.Cells(session.Run("show")), cell => Assert.Contains(" None Right Normal", cell));
    }

    [Fact]
    public void ADoubleTapOpensTheConstructorWhoseTapGivesTheSelectedCellThatShape()
    {
        var session = Play.Start("Editor");
        // The trailing 2 is the tap count, which makes this a double tap on (1, 0).
        session.Run("tap 1 0 2");
        var shown = session.Run("show");
        Assert.Contains("[Root]", shown);
        Assert.DoesNotContain("[Grid]", shown);
        // The constructor's board replaces the grid and holds 56 shape cells, with a Cross at (5,
        // 0).
        Assert.Equal(56, Play.Cells(shown).Length);
        Assert.StartsWith("(5, 0) Cross Right", Play.Cell(shown, 5, 0));

        // Tapping the Cross closes the constructor and gives (1, 0), the cell selected before,
        // that shape with side Left and mode Normal; the shape combo follows it.
        session.Run("tap 5 0");
        shown = session.Run("show");
        Assert.DoesNotContain("[Root]", shown);
        Assert.StartsWith("(1, 0) Cross Left Normal", Play.Cell(shown, 1, 0));
        Assert.Contains("ComboBox: combo Cross", shown);
    }

    [Fact]
    public void SavingWritesTheLevelsFileAndAnEmptyNumberIsReported()
    {
        var session = Play.Start("Editor");
        // Counted before saving, so the later check sees how many levels the saves added.
        var count = Main.Instance.pack.levels.Count;
        session.Run("tap 0 0");
        session.Run("select Canvas/Panel/ComboBox 2");
        session.Run("click Canvas/Panel/EditorPanelView/SaveNew");
        Assert.Contains("{\"name\":\"test\",\"width\":2,\"height\":1,\"cells\":[{\"shape\":\"Line\"", LevelsJson);
        Assert.Contains("SaveButton: button, not interactable", session.Run("show"));

        session.Run("select Canvas/Panel/SaveComboBox 0");
        session.Run("click Canvas/Panel/EditorPanelView/SaveNew");
        Assert.Equal(count + 1, Main.Instance.pack.levels.Count);
        // The new level must hold cell indexes 0 and 1; OrderBy makes the check ignore their
        // order.
        Assert.Equal(new[] { 0, 1 }, Main.Instance.pack.levels[count].puzzleCellsIndexes.OrderBy(i => i));
        // Splitting on "name": gives one part more than there are level entries, so subtracting 1
        // counts the levels in the file.
        Assert.Equal(count + 1, LevelsJson.Split("\"name\":").Length - 1);

        // type with no value leaves the number field empty; the FormatException on save must show
        // up as an analytics report in the output instead of failing the test.
        session.Run("type Canvas/Panel/InputField");
        var output = session.Run("click Canvas/Panel/EditorPanelView/SaveNew");
        Assert.Contains("GoogleAnalyticsV3.LogException Exception_FormatException", output);
    }

    [Fact]
    public void SolutionAndLayoutAreStoredAndRestoredByTheInspectorCalls()
    {
        var session = Play.Start("Editor");
        // SaveAsPuzzle is refused in the Editor scene and SaveAsSolution in Main, each with a
        // message naming the scene.
        Assert.Contains("You can't save puzzle in Editor", session.Run("call SaveAsPuzzle"));
        session.Run("tap 1 0");
        session.Run("click Canvas/Panel/EditorPanelView/Rotate");
        Assert.Contains("Saved solution as 1", session.Run("call SaveAsSolution"));
        Assert.Contains("{\"shape\":\"End\",\"side\":\"Up\"", LevelsJson);
        // Saving a solution is expected to leave level 0's puzzleCellsIndexes null.
        Assert.Null(Main.Instance.pack.levels[0].puzzleCellsIndexes);

        session.Run("call LoadPuzzle");
        Assert.StartsWith("(1, 0) End Up", Play.Cell(session.Run("show"), 1, 0));

        session = Play.Start("Main", Play.Save("", 1, 2));
        Assert.Contains("You can't save solution in Main", session.Run("call SaveAsSolution"));
        session.Run("click Canvas/TitleView/Play");
        session.Run("tap 2 0");
        session.Run("drag 0 0 1 0");
        // Captured right after SaveAsPuzzle and before the next drag changes the board.
        var moved = Play.Cells(session.Run("call SaveAsPuzzle") + session.Run("show"));
        session.Run("drag 0 1 1 1");
        session.Run("call LoadPuzzle");
        // Substring(0, 20) keeps only the start of each cell line (position, shape, side), so
        // flags later in the line don't take part in the comparison.
        Assert.Equal(moved.Select(c => c.Substring(0, 20)), Play.Cells(session.Run("show")).Select(c => c.Substring(0, 20)));
        session.Run("call LoadSolution");
        Assert.All(Play.Cells(session.Run("show")), cell => Assert.Contains("connected", cell));
    }

    [Fact]
    public void TheTimingScenesMeasureLoadingAndInstantiation()
    {
        var load = Play.Start("Load");
        // TakeOutput collects what the scene printed while starting.
        Assert.Contains("Loading time: ", load.TakeOutput());
        Assert.Contains("[TitleView]", load.Run("show"));

        var session = Play.Start("LoadingTest");
        // The LoadingTest scene must create the sound controller clone only after half a second of
        // simulated time.
        Assert.DoesNotContain(EngineHost.SceneObjects, go => go.name == "Sound Controller(Clone)");
        session.Run("wait 0.5");
        Assert.Contains(EngineHost.SceneObjects, go => go.name == "Sound Controller(Clone)");

        Assert.Contains("time: ", Play.Start("LoadInstanceTest").TakeOutput());
        // LoadInstanceTest must leave exactly 100 Cell clones in the scene.
        Assert.Equal(100, EngineHost.SceneObjects.Count(go => go.name == "Cell(Clone)"));
    }
}
