/*
 * Checks that loading a save creates a missing file with the three renumbering events recorded,
 * and renumbers an old save's completed levels exactly once. Each test points the static
 * persistentDataPath at its own temporary folder.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.Domain;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    private static string TempFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void AMissingSaveIsCreatedWithTheThreeRenumberingEvents()
    {
        Application.persistentDataPath = TempFolder();

        var save = Main.LoadSave("save.json");

        Assert.Equal(new[] { "incTo120", "incTo60", "incTo80" }, save.events.OrderBy(e => e));
        Assert.Empty(save.completed);
        Assert.Contains("incTo120", File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json")));
    }

    [Fact]
    public void AnOldSaveIsRenumberedOnceByEachStep()
    {
        Application.persistentDataPath = TempFolder();
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "save.json"),
            "{\"completed\":{\"1-7\":{},\"1-12\":{},\"1-45\":{}},\"hints\":3}");

        var save = Main.LoadSave("save.json");
        // Keys sort as text, so 1-125 comes before 1-21.
        Assert.Equal(new[] { "1-125", "1-21", "1-32" }, save.completed.Keys.OrderBy(k => k));
        Assert.Equal(3, save.hints);

        // The first load recorded the events, so reloading leaves the numbers as they are.
        var again = Main.LoadSave("save.json");
        Assert.Equal(new[] { "1-125", "1-21", "1-32" }, again.completed.Keys.OrderBy(k => k));
    }
}
