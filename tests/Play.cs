using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Player;

/// <summary>Starts a scene in the player on a copy of the game's data in a temporary folder.</summary>
public static class Play
{
    public static string Data { get; private set; }

    public static string SavePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "save.json"); } }

    public static Session Start(string scene, string saveJson = null)
    {
        var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Data = Path.Combine(folder, "Assets");
        Directory.CreateDirectory(Path.Combine(Data, "Resources"));
        var source = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(source, "src", "Assets", "Resources"))) source = Path.GetDirectoryName(source);
        foreach (var file in Directory.GetFiles(Path.Combine(source, "src", "Assets", "Resources")))
            File.Copy(file, Path.Combine(Data, "Resources", Path.GetFileName(file)));
        if (saveJson != null) File.WriteAllText(Path.Combine(folder, "save.json"), saveJson);
        Views.set.Clear();
        return new Session(scene, Data, folder);
    }

    /// <summary>The cells of the grids that show printed, one entry per cell.</summary>
    public static string[] Cells(string shown)
    {
        return shown.Split('\n').Where(l => l.StartsWith("  (")).SelectMany(l => l.Trim().Split(" | ")).ToArray();
    }

    /// <summary>The entry of the cell at a point, as show printed it.</summary>
    public static string Cell(string shown, int x, int y)
    {
        return Cells(shown).Single(c => c.StartsWith("(" + x + ", " + y + ")"));
    }

    /// <summary>A save with the given levels completed and the three renumbering events done.</summary>
    public static string Save(string fields, params int[] completed)
    {
        return "{\"events\":[\"incTo60\",\"incTo80\",\"incTo120\"],\"completed\":{"
            + string.Join(",", completed.Select(n => "\"1-" + n + "\":{}")) + "}" + (fields == "" ? "" : "," + fields) + "}";
    }
}
