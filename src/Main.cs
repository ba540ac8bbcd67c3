/*
 * Runs the puzzle game's scene setup, level loading, input routing, win detection and a level
 * editor from one singleton. Start loads the parts, the levels pack and the save file once, then
 * either opens the title view or, in the "Editor" scene, wires up the editor panel and builds the
 * level named by loadLevel. Load turns a JsonLevel into cells on a freshly built grid, using the
 * stored solution order in the editor and the puzzleCellsIndexes permutation in game. Update
 * routes keys and mouse presses to the active mouse handler, and CheckConnections recomputes every
 * cell's links after a change to detect a win.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.MeldeFen.Common.Utils;
using I2.Loc;
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;
using System.Linq.Expressions;
using Assets.Scripts.Ads;
using Assets.Scripts.Analytics;
using Assets.Scripts.Controllers;
using Assets.Scripts.Domain;
using Assets.TK2DEasyBinding.Core;
using DG.Tweening;
using Kender.uGUI;
using Assets.Scripts;
using Assets.Scripts.Controllers.Platform;
using UnityEngine.UI;
using Object = System.Object;

public class Main : Singleton<Main>
{
    /// <summary>
    /// Parent object for the built grid; BuildGrid despawns its puzzle cells before each rebuild,
    /// and the constructor hides it while open.
    /// </summary>
    [NonSerialized] public GameObject root;

    /// <summary>
    /// One-based level number; Load reads pack.levels[loadLevel - 1], and LevelKey, SaveAsPuzzle,
    /// SaveAsSolution, LoadPuzzle and LoadSolution use the same offset.
    /// </summary>
    public int loadLevel = 1;

    public Assets.Scripts.Grid.GridSetup gridSetup;

    [NonSerialized] public ComboBox comboBox;
    [NonSerialized] public ComboBox sideComboBox;
    [NonSerialized] public ComboBox modeComboBox;
    [NonSerialized] public ComboBox saveComboBox;
    [NonSerialized] public InputField numberInputField;
    [NonSerialized] public Text levelText;
    [NonSerialized] public ComboBox sizeComboBox;
    [NonSerialized] public Toggle mirroredToggle;
    [NonSerialized] public Button saveButton;

    [NonSerialized] public tk2dSprite bg, arrow;
    [NonSerialized] public GameObject editorBar;

    public PuzzleCell cellPrefab;
    public float scale = 1.0f;

    public Save save = null;

    public JsonPuzzleParts parts;
    public JsonLevelsPack pack;

    /// <summary>
    /// Cells of the loaded level in solution order, kept so OnHintSelected can find where a moved
    /// cell belongs.
    /// </summary>
    private List<JsonCell> solutionCells = new List<JsonCell>();

    public IMap3D<RectPoint> map { get { return gridSetup.map; } }
    public RectGrid<PuzzleCell> grid { get { return gridSetup.grid; } }

    /// <summary>
    /// Replaced by InitMouseHandler with the editor handler when in the editor scene.
    /// </summary>
    public IMouseHandler mouseHandler = new InGameMouseHandler();

    /// <summary>
    /// Each entry is "columns x rows"; BuildGrid parses it, and the size combo box lists the
    /// entries in this order so a selected index maps back to its string.
    /// </summary>
    private readonly List<string> SIZES = new List<string>
    {
        "2x1",
        "2x2",
        "2x3",
        "3x2",
        "3x3",
        "3x4",
        "3x5",
        "4x4",
        "4x5",
        "5x5"
    };

    /// <summary>
    /// Time of the last left press; two presses closer than catchTime seconds count as a double
    /// click in Update.
    /// </summary>
    private float lastClickTime;
    private float catchTime = 0.25f;
    private bool viewsLoaded;

    public void Start() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SetLanguage();
        root = new GameObject("Grid"); // Parent for our new Grid

        bg = GameObject.Find("tk2dRoot/Bg").GetComponent<tk2dSprite>();
        arrow = GameObject.Find("tk2dRoot").transform.FindChild("Arrow").GetComponent<tk2dSprite>();
        // Has to run before any level is built, since Load and Build read pack and the win path
        // writes to save.
        InitFileResources();
        Views.Init();
        Views.CloseAll();
        // Switcher is added whenever running in the editor, in either scene, while the editor
        // panel needs the "Editor" scene as well.
        if (Application.isEditor)
            gameObject.AddComponent<Switcher>();
        if (IsEditorMode)
            EditorLoading();
        else
            InGameLoading();
    }

    private static void SetLanguage() {
        var availableLanguages = LocalizationManager.GetAllLanguages();
        // The system language enum name has to match a localization language name exactly; any
        // other name falls back to "English".
        if (availableLanguages.Contains(Application.systemLanguage.ToString()))
            LocalizationManager.CurrentLanguage = Application.systemLanguage.ToString();
        else
            LocalizationManager.CurrentLanguage = "English";
    }

    private static void InGameLoading() {
        InitServices();
        Views.titleViewHandler.Open();
    }

    /// <summary>
    /// Finds the editor panel controls by their hierarchy paths, so renaming or moving any of them
    /// breaks this setup.
    /// </summary>
    private void EditorLoading() {
        var canvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;

        Loader.Instance.LoadConsturctorBundle();

        ConstructorGrid.Instance.gameObject.SetActive(false);
        editorBar = GameObject.Find("Canvas/Panel");
        editorBar.SetActive(IsEditorMode);

        levelText = GameObject.Find("Canvas/Panel/Text").GetComponent<Text>();
        levelText.text = string.Empty;
        comboBox = GameObject.Find("Canvas/Panel/ComboBox").GetComponent<ComboBox>();
        sideComboBox = GameObject.Find("Canvas/Panel/SideComboBox").GetComponent<ComboBox>();
        sizeComboBox = GameObject.Find("Canvas/Panel/SizeComboBox").GetComponent<ComboBox>();
        modeComboBox = GameObject.Find("Canvas/Panel/ModeComboBox").GetComponent<ComboBox>();
        saveComboBox = GameObject.Find("Canvas/Panel/SaveComboBox").GetComponent<ComboBox>();
        numberInputField = GameObject.Find("Canvas/Panel/InputField").GetComponent<InputField>();
        mirroredToggle = GameObject.Find("Canvas/Panel/Toggle").GetComponent<Toggle>();
        mirroredToggle.onValueChanged.AddListener(arg0 => UpdateSelectedMirroredState());
        saveButton = GameObject.Find("Canvas/Panel/SaveButton").GetComponent<Button>();
        // Each handler casts the selected index straight back to the enum, which holds only while
        // items are added in Enum.GetValues order and each enum value equals its position.
        FillComboBox(typeof(Shape), comboBox, i => UpdateSelectedShape((Shape) i));
        FillComboBox(typeof(Side), sideComboBox, i => UpdateSelectedSide((Side) i));
        FillComboBox(typeof(Mode), modeComboBox, i => UpdateSelectedMode((Mode) i));
        FillSaveComboBox();
        FillSizeComboBox();
        // Build loads the level from loadLevel, so every control above has to be found first,
        // since Load writes to levelText, saveComboBox and saveButton.
        Build();
        EasySingleton<EasyBinding>.Instance.SetOnClick(() => EditorPanelView.Rotate, Rotate);
        EasySingleton<EasyBinding>.Instance.SetOnClick(() => EditorPanelView.Load, Load);
        EasySingleton<EasyBinding>.Instance.SetOnClick(() => EditorPanelView.SaveNew, Save);
    }

    public static void InitServices() {
        AnalyticsInst.Instance.ManualStart();
        AdMob.RequestBanner();
        Platf.Inst.InitPaymentServices();
    }

    public void InitFileResources()
    {
        // A loaded pack marks resources as ready, so later calls reload nothing and keep the
        // current save and mouse handler.
        if (pack != null) return;
        parts = FileUtils.LoadAndDeserializeFromAsset<JsonPuzzleParts>(Resources.Load<TextAsset>("parts"));

        InitMouseHandler();

        LoadPack();

        save = LoadSave("save.json");
    }

    private void InitMouseHandler()
    {
        mouseHandler = IsEditorMode ? (IMouseHandler)(new EditorMouseHandler()) : new InGameMouseHandler();

    }

    /// <summary>
    /// Runs the three migrations in ascending order; each one writes the file back whenever it
    /// changes the save.
    /// </summary>
    public static Save LoadSave(string path) {
        var save = FileUtils.LoadAndDeserialize<Save>(path);
        save = ProcessIncTo60(path, save);
        save = ProcessIncTo80(path, save);
        save = ProcessIncTo120(path, save);
        return save;

    }

    /// <summary>
    /// A missing file yields a new Save written at once. A save whose events lack "incTo60" and
    /// whose BiggestComplete exceeds 6 gets IncTo60 applied once; the event is then recorded either
    /// way, so the step never repeats and new saves skip it.
    /// </summary>
    private static Save ProcessIncTo60(string path, Save save) {
        if (save == null) {
            save = new Save();
            SaveGame(save, path);
        }
        else if (!save.events.Contains("incTo60") && save.BiggestComplete > 6) {
            save.IncTo60();
            SaveGame(save, path);
        }

        if (!save.events.Contains("incTo60")) {
            save.events.Add("incTo60");
            SaveGame(save, path);
        }
        return save;
    }

    /// <summary>
    /// Same pattern as ProcessIncTo60 with the "incTo80" event and a BiggestComplete threshold of
    /// 40.
    /// </summary>
    private static Save ProcessIncTo80(string path, Save save) {
        if (save == null)
        {
            save = new Save();
            SaveGame(save, path);
        }
        else if (!save.events.Contains("incTo80") && save.BiggestComplete > 40)
        {
            save.IncTo80();
            SaveGame(save, path);
        }

        if (!save.events.Contains("incTo80"))
        {
            save.events.Add("incTo80");
            SaveGame(save, path);
        }
        return save;
    }

    /// <summary>
    /// Same pattern with the "incTo120" event and a threshold of 60; a save at BiggestComplete 70
    /// that lacks all three events goes through IncTo60, IncTo120 and skips IncTo80.
    /// </summary>
    private static Save ProcessIncTo120(string path, Save save) {
        if (save == null)
        {
            save = new Save();
            SaveGame(save, path);
        }
        else if (!save.events.Contains("incTo120") && save.BiggestComplete > 60)
        {
            save.IncTo120();
            SaveGame(save, path);
        }

        if (!save.events.Contains("incTo120"))
        {
            save.events.Add("incTo120");
            SaveGame(save, path);
        }

        return save;
    }

    public static void SaveGame(Save save, string path) {
        FileUtils.SafeWriteToFile(save, path);
    }

    /// <summary>
    /// True only for the editor player inside the scene named "Editor"; the in-game scene played in
    /// the editor counts as game mode.
    /// </summary>
    public bool IsEditorMode {
        get { return Application.isEditor && Application.loadedLevelName.Equals("Editor"); }
    }

    public void Build() {
        // A loadLevel of zero or below builds nothing.
        if (loadLevel > 0) {
            if (IsEditorMode)
                numberInputField.text = loadLevel.ToString();
            Load();
        }
    }

    private void FillSaveComboBox() {
        var list = new List<string>
        {
            "As new",
            "As #"
        };

        FillComboBox(list.ConvertAll(input => input as Object), saveComboBox, 
            (int i) => { });
    }

    private void FillSizeComboBox() {
        FillComboBox(SIZES.ConvertAll(input => input as Object), sizeComboBox,
            (int i) => BuildGrid(SIZES[i])
            );
    }

    public void Rotate()
    {
        // Steps to the next side and wraps past the last, e.g. with four sides index 3 becomes 0.
        sideComboBox.SelectItem((sideComboBox.SelectedIndex + 1) % EnumUtil.GetValues<Side>().Count());
        UpdateSelectedSide((Side)sideComboBox.SelectedIndex);
    }

    public void Save() {
        // "As new" appends the level; "As #" writes it at the number in the input field.
        var selectedItem = saveComboBox.Items[saveComboBox.SelectedIndex].Caption;
        var asNew = "As new".Equals(selectedItem);
        // The input field is one-based: "3" gives index 2; int.Parse throws on empty or
        // non-numeric text.
        SaveNewAs(int.Parse(numberInputField.text) - 1, asNew);
        // Stays disabled until OnAnyChange re-enables it after the next edit.
        saveButton.interactable = false;
    }

    private void SaveNewAs(int index, bool asNew = false) {
        var level = new JsonLevel
        {
            name = "test",
            width = grid.Width,
            height = grid.Height,
            cells = grid.Select(point => new JsonCell()
            {
                shape = grid[point].Shape,
                side = grid[point].Side,
                mode = grid[point].Mode,
                isMirrored = grid[point].IsMirrored
            }).ToList()
        };
        // A newly saved level gets its puzzle arrangement at once, so GeneratePuzzles leaves it
        // alone.
        level.puzzleCellsIndexes = Shuffle(level);

        if (asNew)
            pack.levels.Add(level);
        else if (index >= pack.levels.Count) pack.levels.Add(level);
        else
        {
            pack.levels.RemoveAt(index);
            pack.levels.Insert(index, level);
        }
        
        SavePack(pack);
    }

    void SaveSolutionIn(int index) {
        var level = pack.levels[index];

        level.cells = grid.Select(point => new JsonCell()
        {
            shape = grid[point].Shape,
            side = grid[point].Side,
            mode = grid[point].Mode,
            isMirrored = grid[point].IsMirrored
        }).ToList();

        // Clearing the arrangement makes the next Load run GeneratePuzzles, which builds a new
        // arrangement for the edited solution.
        level.puzzleCellsIndexes = null;

        SavePack(pack);
        LoadSolution();
        Debug.Log("Saved solution as " + (index + 1));
    }

    private void SavePuzzleIn(int index)
    {
        JsonLevel level = pack.levels[index];
        // For each grid position in enumeration order, records where its cell sits in the solution
        // list, so the board's current layout becomes the starting puzzle; a cell not drawn from
        // this level gives -1.
        level.puzzleCellsIndexes = grid.Select(point => grid[point].jsonCell).Select(cell => level.cells.IndexOf(cell)).ToList();
        
        SavePack(pack);
        Debug.Log("Saved puzzle as " + (index + 1));
    }

    private static void SavePack(JsonLevelsPack pack) {
        // Writes only while running in the Unity editor; elsewhere pack changes stay in memory.
        if (Application.isEditor)
            FileUtils.SaveToResources(pack, "levels.json");
    }

	private void LoadPack() {
        pack = FileUtils.LoadAndDeserializeFromAsset<JsonLevelsPack>(Resources.Load<TextAsset>("levels"));
    }

    public void Load() {
        if (pack == null) {
            Debug.Log("No levels!");
            return;
        }

        // Generate puzzle before level load
        GeneratePuzzles(pack);

        // In the editor the input field overrides loadLevel, so the level shown follows the typed
        // number.
        if (numberInputField != null && !string.IsNullOrEmpty(numberInputField.text))
            loadLevel = int.Parse(numberInputField.text);

        var selected = loadLevel - 1;
        // Out-of-range numbers return silently without touching the current grid.
        if (selected < 0 || selected > pack.levels.Count - 1)
            return;
        JsonLevel level = pack.levels[selected];
        BuildGrid(level.StringSize);
        if (IsEditorMode) {
            levelText.text = "Level #" + (selected + 1);
        }

        solutionCells.Clear();
        solutionCells.AddRange(level.cells);
        
        var i = 0;
        foreach (RectPoint rectPoint in grid)
        {
            // Grid enumeration order is the flat order shared with GetCellByFlatIndex and the
            // puzzle indexes: the editor places solution cell i at slot i, the game places the
            // cell that puzzleCellsIndexes names for slot i.
            var cellIndex = IsEditorMode ? i++ : level.puzzleCellsIndexes[i++];
            var cell = level.cells[cellIndex];
            PuzzleCell puzzleCell = grid[rectPoint];
            puzzleCell.jsonCell = cell;
            puzzleCell.Shape = cell.shape;
            puzzleCell.Side = cell.side;
            puzzleCell.Mode = cell.mode;
            puzzleCell.IsMirrored = cell.isMirrored;
        }

        if (IsEditorMode)
        {
            // Index 1 is "As #", so a plain save overwrites the loaded level rather than
            // appending.
            saveComboBox.SelectItem(1);
            saveButton.interactable = false;
        }
        CheckConnections();
    }

    private void GeneratePuzzles(JsonLevelsPack pack)
    {
        var isChanged = false;
        foreach (JsonLevel level in pack.levels)
        {
            if (level.puzzleCellsIndexes == null)
            {
                level.puzzleCellsIndexes = Shuffle(level);
                isChanged = true;
            }
            
        }
        if (!isChanged) return;

        SavePack(pack);
    }

    /// <summary>
    /// Returns for each slot the index into level.cells of the cell placed there, keeping Rotatable
    /// and Fixed cells at their own slots while the rest are reordered by the Shuffle call.
    /// </summary>
    private List<int> Shuffle(JsonLevel level)
    {
        Dictionary<JsonCell, int> fixedIndexes = new Dictionary<JsonCell, int>();

        // Works on a copy so level.cells keeps the solution order that the returned indexes refer
        // to.
        List<JsonCell> puzzleCells = new List<JsonCell>(level.cells);
        puzzleCells.Where(cell => cell.mode == Mode.Rotatable || cell.mode == Mode.Fixed).ToList()
            .ForEach(cell =>
            {
                fixedIndexes.Add(cell, puzzleCells.IndexOf(cell));
            });

        puzzleCells.Shuffle();

        // Pulling the pinned cells out and reinserting each at its recorded index restores them to
        // place. Entries were added in ascending index order, so each insert leaves the earlier
        // ones in position: with five cells pinned at 1 and 3, three remain, inserting at 1 gives
        // four, then at 3 gives five.
        foreach (var fixedIndex in fixedIndexes)
        {
            puzzleCells.Remove(fixedIndex.Key);
        }

        foreach (var fixedIndex in fixedIndexes)
        {
            puzzleCells.Insert(fixedIndex.Value, fixedIndex.Key);
        }

        return puzzleCells.Select(cell => level.cells.IndexOf(cell)).ToList();
    }

    /// <summary>
    /// Items are added as their ToString text, and the handler gets the selected item's index.
    /// </summary>
    private void FillComboBox(List<Object> objects, ComboBox combo, Action<int> onSelectionChanged) {
        objects.ForEach((shape) => combo.AddItems(shape.ToString()));
        combo.OnSelectionChanged += onSelectionChanged;
    }

    private void FillComboBox(Type enumType, ComboBox combo, Action<int> onSelectionChanged) {
        Array objects = Enum.GetValues(enumType);
        var objectsList = objects.Cast<object>().ToList();
        FillComboBox(objectsList, combo, onSelectionChanged);
    }

    /// <summary>
    /// Only the first highlighted cell changes; with none highlighted nothing happens and the save
    /// button keeps its state.
    /// </summary>
    private void UpdateSelectedShape(Shape shape)
    {
        if (!grid.Any(point => grid[point].HighlightOn)) return;
        var selected = grid.First(point => grid[point].HighlightOn);
        grid[selected].Shape = shape;
        OnAnyChange();
    }

    private void OnAnyChange() {
        saveButton.interactable = true;
    }

    private void UpdateSelectedSide(Side side)
    {
        if (!grid.Any(point => grid[point].HighlightOn)) return;
        var selected = grid.First(point => grid[point].HighlightOn);
        grid[selected].Side = side;
        OnAnyChange();
    }

    private void UpdateSelectedMode(Mode mode)
    {
        if (!grid.Any(point => grid[point].HighlightOn)) return;
        var selected = grid.First(point => grid[point].HighlightOn);
        grid[selected].Mode = mode;
        OnAnyChange();
    }

    public void UpdateSelectedMirroredState()
    {
        if (!grid.Any(point => grid[point].HighlightOn)) return;
        var selected = grid.First(point => grid[point].HighlightOn);
        grid[selected].IsMirrored = mirroredToggle.isOn;
        OnAnyChange();
    }

    private void Update() {
        // Back is handled before any view check so it works on every screen.
        if (Input.GetKeyDown(KeyCode.Escape))
            Views.OnBackButton();

        // The levels and win views get their own update and take all input while visible.
        if (Views.levelsViewHandler.IsVisible) {
            Views.levelsViewHandler.Update();
            return;
        }

        if (Views.winViewHandler.IsVisible) {
            Views.winViewHandler.Update();
            return;
        }

        // Board input is handled only on the board view in game, or in the editor scene when the
        // constructor grid is hidden, and never under the shop or pause views.
        if (!Views.boardViewHandler.IsVisible && !IsEditorMode)
            return;

        if (IsEditorMode && ConstructorGrid.Instance.gameObject.activeSelf)
            return;

        if (Views.shopViewHandler.IsVisible)
            return;

        if (Views.pauseViewHandler.IsVisible)
            return;

        // Ctrl+Delete resets every cell to an empty Normal cell facing right and unmirrored, then
        // skips the other input this frame.
        if (Input.GetKey(KeyCode.Delete) && Input.GetKey(KeyCode.LeftControl)) {
            grid.Apply((cell) => {
                cell.Shape = Shape.None;
                cell.Side = Side.Right;
                cell.IsMirrored = false;
                cell.Mode = Mode.Normal;
            });
            return;
        }
        if (Input.GetKeyUp(KeyCode.Delete)) 
            UpdateSelectedShape(Shape.None);
        
        if (Input.GetMouseButtonDown(1))
            mouseHandler.OnRightMouseDown();

        if (Input.GetMouseButtonDown(0)) {
            // In the editor, a second press within catchTime opens the constructor, e.g. presses
            // at 10.0 s and 10.2 s are 0.2 s apart, under 0.25.
            if (IsEditorMode && (Time.time - lastClickTime < catchTime))
                OpenConstructor();
            else {
                var pos = GridBuilderUtils.ScreenToWorld(root, Input.mousePosition);
                RectPoint rectPoint = map[pos];
                // Presses that map outside the grid are ignored.
                if (grid.Contains(rectPoint))
                    mouseHandler.OnMouseDown(rectPoint);
            }
            // Updated on every left press, so any two quick presses count as a double click.
            lastClickTime = Time.time;
        }

        if (Input.GetMouseButton(0))
            mouseHandler.OnMouseMove();

        if (Input.GetMouseButtonUp(0)) 
            mouseHandler.OnMouseUp();
    }

    private void BuildGrid(string size)
    {
        // Keeps the editor size combo box showing the size that was just built.
        if (IsEditorMode) sizeComboBox.SelectItem(SIZES.IndexOf(size));
        var numbers = size.Split('x');
        var numX = Int32.Parse(numbers[0]);
        var numY = Int32.Parse(numbers[1]);
        // Scales 256-unit cells so a row fits 1040 units, never above 1: "5x5" gives 1040/1280 =
        // 0.8125, while "3x4" gives 1.35 and is clamped to 1.
        scale = 1040f / (256f * numX);
        scale = Mathf.Clamp(scale, 0, 1f);
        Views.DespawnPuzzleCells(root.transform);
        gridSetup = Views.CreateGrid(root, numX, numY, scale);
    }

    /// <summary>
    /// Each cell's connection state is cleared and rebuilt from scratch, so a call after any board
    /// change gives a full result.
    /// </summary>
    public void CheckConnections(PuzzleCell c1 = null, PuzzleCell c2 = null) {
        foreach (RectPoint point in grid)
        {
            PuzzleCell cell = grid[point];

            cell.IsConnected = false;
            cell.PinStates.Clear();

            // Up is +y and down is -y; neighbours off the grid are skipped, so edge cells check
            // fewer sides.
            RectPoint nextRight = point.MoveBy(new RectPoint(1, 0));
            RectPoint nextDown = point.MoveBy(new RectPoint(0, -1));
            RectPoint nextLeft = point.MoveBy(new RectPoint(-1, 0));
            RectPoint nextUp = point.MoveBy(new RectPoint(0, 1));

            if (grid.Contains(nextRight))
                cell.CheckNeighbour(Side.Right, grid[nextRight]);

            if (grid.Contains(nextDown))
                cell.CheckNeighbour(Side.Down, grid[nextDown]);

            if (grid.Contains(nextLeft))
                cell.CheckNeighbour(Side.Left, grid[nextLeft]);

            if (grid.Contains(nextUp))
                cell.CheckNeighbour(Side.Up, grid[nextUp]);

            if (cell.IsPinsConnected())
                cell.IsConnected = true;
        }

        // A win needs every cell connected; the editor only logs it.
        if (grid.All(point => grid[point].IsConnected)) {
            Debug.Log("WIN");
            if (IsEditorMode) return;
            AdMob.HideBanner();
            Views.boardViewHandler.Hide();
            // gamesPlayed rises on every win, while a level enters completed, with a commit, only
            // on its first win.
            save.gamesPlayed++;
            if (!save.completed.ContainsKey(LevelKey))
            {
                save.completed.Add(LevelKey, new LevelState());
                save.Commit();
            }
            SoundController.Instance.Play(
                    "MAGIC_SPELL_Flyby_Whoosh_Airy_Pad_stereo",
                    0.7f,
                    0);

            // Fades the background to half alpha over 0.1 s, then back to full over 0.5 s after a
            // 0.7 s delay, and only then opens the win view.
            DOTween.ToAlpha(() => bg.color, value => bg.color = value, 0.5f, 0.1f).OnComplete(() =>
            {
                DOTween.ToAlpha(() => bg.color, value => bg.color = value, 1f, 0.5f).SetDelay(0.7f).OnComplete(() =>
                    {
                        Views.winViewHandler.Open();
                    }
                );
            });
        }
    }

    public string LevelKey {
        // For example loadLevel 7 gives "1-7".
        get { return "1-" + loadLevel; }
    }

    public Rect ScreenRect {
        get {
            // Shifts the screen rectangle 200 units right in the editor scene.
            int offset = IsEditorMode ? 200 : 0;
            return new Rect(offset, 0, tk2dCamera.Instance.nativeResolutionWidth, tk2dCamera.Instance.nativeResolutionHeight);
        }
    }

    public void OnChooseElement(PuzzleCell puzzleCell) {
        // Restores the grid first, then shows the chosen shape in the combo box and applies it to
        // the highlighted cell.
        CloseConstructor();
        comboBox.SelectItem((int)puzzleCell.Shape);
        UpdateSelectedShape(puzzleCell.Shape);
    }

    public void OpenConstructor() {
        root.SetActive(false);
        ConstructorGrid.Instance.gameObject.SetActive(true);
    }

    public void CloseConstructor() {
        root.SetActive(true);
        ConstructorGrid.Instance.gameObject.SetActive(false);
    }

    public void OnHintSelected(PuzzleCell cell) {
        // The cell's solution index is the flat slot where it belongs, found by
        // GetCellByFlatIndex.
        var index = solutionCells.IndexOf(cell.jsonCell);
        var cellOnRightPlace = GetCellByFlatIndex(index);
        Views.boardViewHandler.OnHintUsed();
        var oldPosition = cell.transform.position;
        // Moves the cell to z -5 for the slide, so it passes in front of the other cells.
        cell.transform.SetLocalZ(-5);
        var newPosition = cellOnRightPlace.transform.position;
        newPosition.z = -5;
        cell.transform.DOMove(newPosition, 1).OnComplete(() =>
        {
            // After the slide the two cells swap through the game mouse handler, the moved cell is
            // put back at its start, and the target slot is set to Fixed.
            InGameMouseHandler.Exchange(cell, cellOnRightPlace);
            cell.transform.position = oldPosition;
            cellOnRightPlace.Mode = Mode.Fixed;
            SoundController.Instance.Play("wood_click", 1f, 0);
            CheckConnections();
        });
    }

    public PuzzleCell GetCellByFlatIndex(int index)
    {
        var count = 0;
        // The counter rises for each cell visited until one matches, so index n returns the n-th
        // cell in grid order; a negative or too-large index returns null.
        return grid.Select(rectPoint => grid[rectPoint]).FirstOrDefault(cell => count++ == index);
    }

    public void SaveAsPuzzle()
    {
        // Puzzle layouts are saved only from the game scene, since the editor shows solution
        // order.
        if (IsEditorMode)
        {
            Debug.Log("You can't save puzzle in Editor, go to Main scene.");
            return;
        }
        SavePuzzleIn(loadLevel - 1);
    }

    public void SaveAsSolution()
    {
        if (!IsEditorMode)
        {
            Debug.Log("You can't save solution in Main, go to Editor scene.");
            return;
        }
        SaveSolutionIn(loadLevel - 1);
    }

    /// <summary>
    /// Lays out the stored puzzle arrangement on the current grid without rebuilding it or checking
    /// connections, so the grid has to match the level's size.
    /// </summary>
    public void LoadPuzzle()
    {
        var i = 0;
        JsonLevel level = pack.levels[loadLevel - 1];
        foreach (RectPoint rectPoint in grid)
        {
            var cellIndex = level.puzzleCellsIndexes[i++];
            var cell = level.cells[cellIndex];
            PuzzleCell puzzleCell = grid[rectPoint];
            puzzleCell.jsonCell = cell;
            puzzleCell.Shape = cell.shape;
            puzzleCell.Side = cell.side;
            puzzleCell.Mode = cell.mode;
            puzzleCell.IsMirrored = cell.isMirrored;
        }
    }

    /// <summary>
    /// Puts the solution order back on the current grid and rechecks connections, which shows
    /// whether the saved solution counts as a win.
    /// </summary>
    public void LoadSolution()
    {
        var i = 0;
        JsonLevel level = pack.levels[loadLevel - 1];
        foreach (var rectPoint in grid)
        {
            var cell = level.cells[i++];
            PuzzleCell puzzleCell = grid[rectPoint];
            puzzleCell.jsonCell = cell;
            puzzleCell.Shape = cell.shape;
            puzzleCell.Side = cell.side;
            puzzleCell.Mode = cell.mode;
            puzzleCell.IsMirrored = cell.isMirrored;
        }
        CheckConnections();
    }
}
