/*
 * A Unity immediate-mode (OnGUI) map editor component that edits a private clone of a
 * MapEditorDocument through a MapEditorHistory, saves custom copies through a MapEditorStore and
 * keeps reusable building modules in a MapEditorModuleStore. A host makes it with Create, calls
 * Open, and then calls DrawGui on each GUI event. DrawEditorGui sends each pass to the map
 * chooser, a modal catalogue layer, or the workspace of toolbar, canvas, tool panel and status
 * line. Canvas input runs in a fixed order: module placement, keyboard shortcuts, authoring tools,
 * then brush painting or marker dragging. FinishInput must run before any tool, document or
 * history change so that an open stroke or marker drag becomes its own undo entry. Leaving a dirty
 * document goes through Switch and the unsaved-changes dialog, and gamepad focus works by counting
 * WorkspaceButton calls in each pass.
 */
namespace Syvotix;

using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using UnityEngine.InputSystem;

[DisallowMultipleComponent]
public sealed class MapEditorController : MonoBehaviour
{
    /// <summary>
    /// The editor's own clone of the open map. OpenDocument copies the caller's document, and all
    /// edits go through history, which wraps this same instance.
    /// </summary>
    MapEditorDocument document;
    /// <summary>
    /// Receives the compiled test request from RequestTest. Create rejects a null value, so a test
    /// can always be handed off.
    /// </summary>
    Action<MapEditorTestRequest> runTest;
    Action closed;
    /// <summary>
    /// Receives a (Russian, English) pair of strings and returns the text to show. When it is null
    /// or returns null, Text falls back to the first string.
    /// </summary>
    Func<string, string, string> localize;
    /// <summary>
    /// When set, GuiWidth and GuiHeight come from nativeGuiViewport instead of the screen, and
    /// DrawModuleGhost reads the pointer from nativeWindowPointer, drawing nothing while
    /// hasNativeWindowPointer is false.
    /// </summary>
    bool nativeGuiScope;
    bool hasNativeWindowPointer;
    Vector2Int nativeGuiViewport;
    UnityEngine.Object nativePointerOwner;
    Vector2 nativeWindowPointer;
    public bool IsOpen { get; private set; }
    public MapEditorDocument CurrentDocument => document;
    /// <summary>
    /// Stored custom maps from the last successful RefreshSaved listing. It starts empty, so the
    /// custom list shows zero rows before the first read.
    /// </summary>
    IReadOnlyList<MapEditorSavedMap> savedMaps = Array.Empty<MapEditorSavedMap>();
    /// <summary>
    /// Validation results for the current document. Every successful edit, undo through the
    /// toolbar, or paint stroke clears it, because the listed positions may no longer match the
    /// map.
    /// </summary>
    List<MapEditorIssue> issues = new();
    MapEditorHistory history;
    MapEditorStore store;
    Vector2 listScroll;
    Vector2 issueScroll;
    Vector2 viewCenter;
    /// <summary>
    /// Screen pixels per map cell. Fit and the scroll wheel keep it between 1 and 40, and below 9
    /// the canvas draws the overview texture instead of per-cell tiles.
    /// </summary>
    float zoom = 8;
    bool customList;
    bool markerTool;
    bool showMarkers = true;
    bool showObjects = true;
    bool showIssues;
    bool support = true;
    bool eraseTool;
    /// <summary>
    /// Side length of the square brush in cells. The toolbar cycles it 1 → 3 → 5 → 1, and PaintAt
    /// paints brushSize / 2 cells on each side of the pointer cell.
    /// </summary>
    int brushSize = 1;
    BlockMaterial material = BlockMaterial.Dirt;
    Rect canvas;
    string status;
    /// <summary>
    /// True while the store is not ready. DrawEditorGui and the chooser poll store.IsReady and call
    /// RefreshSaved once it turns ready, and the Save controls stay disabled until then.
    /// </summary>
    bool storagePending;
    /// <summary>
    /// A navigation deferred because history is dirty. While it is non-null, the unsaved dialog is
    /// shown and most other controls are disabled, and DrawUnsavedDialog either runs it or drops
    /// it.
    /// </summary>
    Action pendingSwitch;
    /// <summary>
    /// One pixel per map cell. RebuildOverview recreates it after whole-document changes, while
    /// PaintAt only sets single pixels and raises textureDirty so that DrawCanvas uploads them once
    /// per pass.
    /// </summary>
    Texture2D overview;
    bool textureDirty;
    Font interfaceFont;
    GUIStyle label;
    GUIStyle small;
    GUIStyle title;
    GUIStyle button;
    /// <summary>
    /// Cell painted at the previous mouse event of the current stroke. PaintLine uses it to fill
    /// the gap when a fast drag skips cells, and FinishInput clears it.
    /// </summary>
    Vector2Int? previousCell;
    /// <summary>
    /// Marker picked by the marker tool. Its position is written straight into the document during
    /// the drag, and markerDragBefore keeps the start point so FinishInput can record one undoable
    /// move.
    /// </summary>
    MapEditorMarker markerDrag;
    Vector2 markerDragBefore;
    bool materialCatalogueOpen;
    IReadOnlyList<MapEditorModuleSnapshot> userModules = Array.Empty<MapEditorModuleSnapshot>();
    MapEditorModuleStore moduleStore;
    /// <summary>
    /// Module being placed. While it is set, the tool panel is hidden, left clicks on the canvas
    /// insert it, and it stays set after an insertion so further copies can be placed.
    /// </summary>
    MapEditorModuleSnapshot moduleGhost;
    /// <summary>
    /// Clone of the module chosen in the catalogue grid, shown in the detail pane. It is
    /// independent of the list entry, so changing the insertion options never touches the listed
    /// module.
    /// </summary>
    MapEditorModuleSnapshot catalogueSelection;
    bool moduleCatalogueOpen;
    bool moduleJsonOpen;
    Vector2 moduleScroll;
    Vector2 moduleDetailScroll;
    string moduleSearch = "";
    string moduleRegion = "";
    string moduleName = "Моя постройка";
    string moduleJson = "";
    string moduleHealth = "0";
    string moduleMessage;
    /// <summary>
    /// Catalogue source tab: 0 shows all modules, 1 only built-ins, 2 only the user's modules
    /// (BrowserModules skips built-ins for 2 and user modules for 1).
    /// </summary>
    int moduleSource;
    int moduleCategory;
    /// <summary>
    /// Palette toolbar index in the detail pane. 0 keeps each cell's authored palette, and any
    /// other value n sets palette n - 1 on the inserted cells.
    /// </summary>
    int modulePalette;
    /// <summary>
    /// Category filter values indexed by moduleCategory. The empty first entry is shown as "All
    /// types" in the category grid.
    /// </summary>
    static readonly string[] ModuleCategories = { "", "house", "shed", "bridge", "floor", "stairs", "tower", "tunnel", "industrial", "custom" };
    Rect moduleWindow;
    /// <summary>
    /// Cache for BrowserModules. The browser* fields below record the filter inputs that produced
    /// browserFiltered, so the list is rebuilt only when one of them changes.
    /// </summary>
    MapEditorModuleSnapshot[] browserFiltered = Array.Empty<MapEditorModuleSnapshot>();
    IReadOnlyList<MapEditorModuleSnapshot> builtinsForBrowser;
    IReadOnlyList<MapEditorModuleSnapshot> browserUsers;
    int browserSource = -1, browserCategory = -1; string browserSearch, browserRegion;
    /// <summary>
    /// Preview textures keyed by snapshot reference, with modulePreviewOrder recording insertion
    /// order. ModulePreview destroys the oldest entries so that at most 64 textures are kept.
    /// </summary>
    readonly Dictionary<MapEditorModuleSnapshot, Texture2D> modulePreviews = new();
    readonly Queue<MapEditorModuleSnapshot> modulePreviewOrder = new();
    /// <summary>
    /// Cache for the ghost placement check. The preview validation reruns only when the layout
    /// reference, the ghost snapshot or the target origin differs from these values.
    /// </summary>
    LevelLayout ghostLayout; MapEditorModuleSnapshot ghostSnapshot; Vector2Int ghostOrigin; bool ghostValid; string ghostError;
    AuthorTool authorTool;
    readonly MapEditorSelection selection = new();
    /// <summary>
    /// selecting and moving track an active left-drag of the Selection tool, selectionAdd records
    /// Shift at drag start, and resizeConfirm is the user's confirmation for a destructive resize.
    /// </summary>
    bool toolsVisible = true, selecting, moving, selectionAdd, resizeConfirm;
    /// <summary>
    /// palette is the brush palette index (0–2 in the toolbar). editWidth and editHeight hold the
    /// values typed in the resize tool and start at the layout size.
    /// </summary>
    int palette, editWidth, editHeight;
    string healthText = "0";
    string selectedActorId;
    bool enemyPortal;
    /// <summary>
    /// Enemy portal settings kept as text. They are parsed only when a portal is placed, and parse
    /// failures abort that placement.
    /// </summary>
    string portalPeriod = "8", portalWave = "2", portalLimit = "6";
    Vector2Int selectionStart, selectionEnd, moveStart, moveDelta;
    Rect toolsRect;
    Vector2 actorScroll;
    /// <summary>
    /// Actor icon textures and their idle-frame UV rectangles, both keyed by the actor's
    /// ArtResource. DrawActorIcon fills both and evicts from both together when 64 are cached.
    /// </summary>
    readonly Dictionary<string, Texture2D> actorIcons = new(); readonly Dictionary<string, Rect> actorIconRects = new();
    readonly Dictionary<int, Texture2D> workspaceIcons = new();
    string movePreviewError;
    MapEditorResizePreview resizePreview;
    /// <summary>
    /// Gamepad focus state. workspaceFocus is the index of the focused WorkspaceButton,
    /// workspaceButtons counts the buttons drawn in this pass, and workspacePreviousButtons is the
    /// previous pass's count, used as the modulus when moving focus.
    /// </summary>
    int workspaceFocus;
    int workspaceButtons;
    int workspacePreviousButtons;
    /// <summary>
    /// Frame in which the gamepads were last read. OnGUI runs several events per frame, and this
    /// keeps each button press from being handled more than once.
    /// </summary>
    int workspacePollFrame = -1;
    bool workspacePadFocus, workspaceConfirm;
    string workspaceFocusTip;
    bool mapChooserOpen;
    Vector2 chooserScroll;

    /// <summary>
    /// Order matters: DrawWorkspaceToolIcons casts its button index straight to AuthorTool and
    /// draws icon 20 + index, so reordering these values changes both the buttons' meaning and
    /// their icons.
    /// </summary>
    enum AuthorTool { Brush, Selection, Enemies, Npcs, Portals, Resize }

    /// <summary>
    /// The tooltip of the gamepad-focused button, or null after mouse input, so mouse hover
    /// tooltips take over again.
    /// </summary>
    string WorkspaceTooltip => workspacePadFocus ? workspaceFocusTip : null;
    public bool IsMapChooserOpen => mapChooserOpen;
    /// <summary>
    /// Routed through Switch, so unsaved edits raise the save dialog before the chooser opens.
    /// Module tools are dropped and the saved list is re-read each time.
    /// </summary>
    public void OpenMapChooser() => Switch(() => { ResetModuleTools(); mapChooserOpen = true; RefreshSaved(); });
    public void OpenWorkspaceDocument(MapEditorDocument next) => Switch(() => { OpenDocument(next); mapChooserOpen = false; });
    /// <summary>
    /// Runs at the start of each GUI pass. It resets the button counter (the previous count is at
    /// least 1, so the modulo below never divides by zero) and drops pad focus on any mouse event.
    /// Pads are read once per frame, so a confirm press applies only to the pass in which it was
    /// read. With the JSON layer open, only East (close) is handled. D-pad or shoulder buttons wrap
    /// focus: with 10 buttons and focus 0, left gives (0 - 1 + 10) % 10 = 9. East closes the
    /// innermost layer, in the order material catalogue, module catalogue, ghost; otherwise it
    /// opens the chooser.
    /// </summary>
    void BeginWorkspaceGui() { workspacePreviousButtons = Math.Max(workspaceButtons, 1); workspaceButtons = 0; workspaceConfirm = false; if (Event.current.isMouse) workspacePadFocus = false; if (workspacePollFrame == Time.frameCount) return; workspacePollFrame = Time.frameCount; foreach (var g in Gamepad.all) if (MvpInput.IsMenuGamepad(g)) { if (moduleJsonOpen) { if (g.buttonEast.wasPressedThisFrame) CloseModuleLayer(); continue; } if (materialCatalogueOpen && g.buttonEast.wasPressedThisFrame) { materialCatalogueOpen = false; workspaceConfirm = false; return; } int delta = (g.dpad.right.wasPressedThisFrame || g.rightShoulder.wasPressedThisFrame ? 1 : 0) - (g.dpad.left.wasPressedThisFrame || g.leftShoulder.wasPressedThisFrame ? 1 : 0); if (delta != 0) { workspaceFocus = (workspaceFocus + delta + workspacePreviousButtons) % workspacePreviousButtons; workspacePadFocus = true; } if (g.buttonSouth.wasPressedThisFrame) { workspaceConfirm = true; workspacePadFocus = true; } if (g.buttonEast.wasPressedThisFrame && workspacePadFocus) { if (materialCatalogueOpen) materialCatalogueOpen = false; else if (moduleCatalogueOpen) CloseModuleLayer(); else if (moduleGhost != null) moduleGhost = null; else if (!mapChooserOpen) OpenMapChooser(); } } }
    /// <summary>
    /// Draws an icon button with an empty label so the draw callback can paint inside a 4-pixel
    /// inset (at least 8 px square). Disabled buttons get index -1 and are skipped by pad
    /// navigation, so indices are counted only while GUI.enabled is true. It returns true on a
    /// mouse click or a pad confirm while focused, and never while disabled.
    /// </summary>
    bool WorkspaceButton(Rect rect, string tip, Action<Rect> draw, bool selected = false) { int index = GUI.enabled ? workspaceButtons++ : -1; bool focused = index >= 0 && workspacePadFocus && workspaceFocus == index; var old = GUI.backgroundColor; if (selected) GUI.backgroundColor = new Color(.35f, .72f, .42f); bool clicked = GUI.Button(rect, new GUIContent("", tip), button); GUI.backgroundColor = old; draw(new Rect(rect.x + 4, rect.y + 4, Mathf.Max(8, rect.width - 8), Mathf.Max(8, rect.height - 8))); if (focused) { workspaceFocusTip = tip; DrawBorder(rect.position, rect.width, rect.height, Color.yellow); } return GUI.enabled && (clicked || (focused && workspaceConfirm)); }
    /// <summary>
    /// Converts the sprite's pixel rectangle to texture UVs so that only that sprite is drawn from
    /// the atlas. For example, x = 32 in a 128-pixel-wide texture gives u = 0.25.
    /// </summary>
    static void DrawNativeSprite(Sprite sprite, Rect rect) { if (!sprite) return; var r = sprite.textureRect; var t = sprite.texture; GUI.DrawTextureWithTexCoords(rect, t, new Rect(r.x / t.width, r.y / t.height, r.width / t.width, r.height / t.height)); }
    /// <summary>
    /// Indices 2 and 3 are the Enemies and Npcs tools, which show the first runtime-ready actor of
    /// that kind. Any other index, or a kind with no ready actor, uses generated icon 20 + index.
    /// </summary>
    void DrawWorkspaceToolIcon(int index, Rect rect) { if (index == 2 || index == 3) { var kind = index == 2 ? AlphaActorKind.Enemy : AlphaActorKind.Npc; var actor = AlphaActorRegistry.All.FirstOrDefault(d => d.RuntimeReady && d.Kind == kind); if (actor != null) { DrawActorIcon(actor, rect); return; } } GUI.DrawTexture(rect, WorkspaceIcon(20 + index), ScaleMode.ScaleToFit); }
    /// <summary>
    /// Six equal-width tool buttons. A button shows as selected when it is the current tool and no
    /// module is being placed. Choosing a tool ends pending input, drops the ghost and any actor
    /// choice, clears resize confirmation and opens the tool panel.
    /// </summary>
    void DrawWorkspaceToolIcons(Rect rect) { string[] tips = { Text("Кисть: материал и свойства блоков", "Brush: cell material / properties"), Text("Выделение: прямоугольник, Ctrl-многовыбор, перемещение", "Selection: rectangle, Ctrl multi-select, move"), Text("Враги: выбрать и разместить", "Enemies: select and place"), Text("NPC: выбрать и разместить", "NPC: select and place"), Text("Порталы: спасение / волны врагов", "Portals: rescue / enemy waves"), Text("Размер карты: предварительная проверка", "Map size: preview before resizing") }; for (int i = 0; i < tips.Length; i++) { int tool = i; var r = new Rect(rect.x + i * (rect.width / tips.Length), rect.y, rect.width / tips.Length - 3, Mathf.Min(44, rect.height)); if (WorkspaceButton(r, tips[i], rr => DrawWorkspaceToolIcon(tool, rr), (int)authorTool == i && moduleGhost == null)) { FinishInput(); moduleGhost = null; authorTool = (AuthorTool)i; markerTool = false; selectedActorId = null; resizeConfirm = false; toolsVisible = true; } } }
    /// <summary>
    /// Returns the filtered module list, rebuilding it only when a filter input changes.
    /// userModules is compared by reference, so the fresh list assigned by RefreshModules forces a
    /// refilter even when its contents are the same.
    /// </summary>
    MapEditorModuleSnapshot[] BrowserModules()
    {
        builtinsForBrowser ??= MapEditorModuleCatalog.Builtins;
        if (browserSource != moduleSource || browserCategory != moduleCategory || browserSearch != moduleSearch || browserRegion != moduleRegion || browserUsers != userModules)
        {
            var modules = new List<MapEditorModuleSnapshot>();
            if (moduleSource != 2) modules.AddRange(builtinsForBrowser);
            if (moduleSource != 1) modules.AddRange(userModules);
            browserFiltered = MapEditorModuleCatalog.Filter(modules, moduleSearch, ModuleCategories[moduleCategory], moduleRegion).ToArray();
            browserSource = moduleSource; browserCategory = moduleCategory; browserSearch = moduleSearch; browserRegion = moduleRegion; browserUsers = userModules;
        }
        return browserFiltered;
    }
    void DrawModuleCatalogueGui()
    {
        if (!moduleCatalogueOpen) return;
        // Centres a window up to 860 px wide with a 16 px margin. At GuiWidth 1280, x = max(16,
        // 210) = 210 and width = min(860, 1248) = 860.
        moduleWindow = new Rect(Mathf.Max(16, (GuiWidth - 860) / 2), 50, Mathf.Min(860, GuiWidth - 32), Mathf.Max(350, GuiHeight - 100));
        GUI.Box(moduleWindow, GUIContent.none);
        GUI.BeginGroup(moduleWindow); float w = moduleWindow.width, h = moduleWindow.height;
        // The JSON editor replaces the catalogue inside the same group, and the group is closed
        // before returning to keep Begin/End calls paired.
        if (moduleJsonOpen) { DrawModuleJsonGui(w, h); GUI.EndGroup(); return; }
        GUI.Label(new Rect(12, 8, w - 70, 28), Text("КАТАЛОГ БЛОКОВЫХ ПОСТРОЕК", "BUILDING MODULE CATALOGUE"), title);
        if (GUI.Button(new Rect(w - 45, 8, 32, 28), "X", button)) { moduleCatalogueOpen = false; GUI.EndGroup(); return; }
        moduleSource = GUI.Toolbar(new Rect(12, 43, w - 24, 28), moduleSource, new[] { Text("Все", "All"), Text("Встроенные · только чтение", "Built-ins · read-only"), Text("Мои модули", "My modules") }, button);
        moduleSearch = GUI.TextField(new Rect(12, 79, w * .5f - 18, 25), moduleSearch, 100);
        moduleRegion = GUI.TextField(new Rect(w * .5f, 79, w * .5f - 12, 25), moduleRegion, 100);
        GUI.Label(new Rect(12, 107, w * .5f - 18, 18), Text("Поиск по названию / ID / категории", "Search name / ID / category"), small);
        GUI.Label(new Rect(w * .5f, 107, w * .5f - 12, 18), Text("Регион / стиль (например R17)", "Region / style (e.g. R17)"), small);
        moduleCategory = GUI.SelectionGrid(new Rect(12, 128, w - 24, 52), moduleCategory, ModuleCategories.Select(c => c == "" ? Text("Все типы", "All types") : c).ToArray(), 5, button);
        var modules = BrowserModules();
        // Tiles are 76 px wide and rows 78 px tall. With w = 860 the list is 404.2 px wide and
        // fits floor((404.2 - 34) / 76) = 4 columns, and there is always at least one column.
        float listW = w * .47f, listH = Mathf.Max(70, h - 300); int columns = Mathf.Max(1, Mathf.FloorToInt((listW - 34) / 76));
        moduleScroll = GUI.BeginScrollView(new Rect(12, 188, listW - 15, listH), moduleScroll, new Rect(0, 0, listW - 34, Mathf.CeilToInt((float)modules.Length / columns) * 78));
        for (int i = 0; i < modules.Length; i++)
        {
            var m = modules[i]; float rowY = i / columns * 78;
            // Its returned rectangle is in the scrolled content coordinates, so it
            // remains focusable while outside the currently visible slice of the
            // list instead of being able to disappear from controller navigation.
            if (workspacePadFocus && workspaceFocus == workspaceButtons)
            {
                // workspaceButtons is the index this module's button is about to get, so when it
                // is the focused one the list scrolls just enough to show its row: up to the row
                // top, or down until the 76 px tile bottom is visible.
                if (rowY < moduleScroll.y) moduleScroll.y = rowY;
                else if (rowY + 76 > moduleScroll.y + listH) moduleScroll.y = rowY + 76 - listH;
            }
            // Tooltip text for the tile. It is also what the status line shows when the tile has
            // pad focus.
            string row = m.Name + " · " + m.Width + "×" + m.Height + " · " + m.Cells.Length + Text(" блоков · ", " cells · ") + m.Category + " · " + m.RegionStyle;
            // The preview is drawn only for rows overlapping the visible scroll range. Selection
            // is compared by ModuleId, because catalogueSelection is a clone and not the listed
            // instance.
            if (WorkspaceButton(new Rect((i % columns) * 76, rowY, 72, 74),
                    row, r => { if (rowY + 76 >= moduleScroll.y && rowY <= moduleScroll.y + listH) DrawModulePreview(m, r); },
                   catalogueSelection?.ModuleId == m.ModuleId)) { catalogueSelection = MapEditorModules.Clone(m); moduleMessage = null; }
        }
        GUI.EndScrollView();
        float detailX = listW + 8, detailW = w - detailX - 12;
        if (catalogueSelection != null)
        {
            // The detail pane has a fixed content height of 334 px and scrolls when the list area
            // is shorter than that.
            moduleDetailScroll = GUI.BeginScrollView(new Rect(detailX, 188, detailW, listH), moduleDetailScroll, new Rect(0, 0, detailW - 20, 334));
            float x = 0, pw = detailW - 20; var m = catalogueSelection;
            DrawModulePreview(m, new Rect(x, 0, pw, 120));
            float y = 126;
            // Lists the distinct material ids used by the module's cells, along with its object
            // count and module version.
            GUI.Label(new Rect(x, y, pw, 54), m.Name + " · " + m.Category + " · " + m.RegionStyle + "\n" + string.Join(", ", m.Cells.Select(c => c.MaterialId).Distinct()) + "\n" + m.Objects.Length + Text(" объектов; версия ", " objects; version ") + m.ModuleVersion, small);
            y += 58;
            modulePalette = GUI.Toolbar(new Rect(x, y, pw, 26), modulePalette, new[] { Text("Авторская", "Authored"), Text("Исходная", "Original"), Text("Тёплая", "Warm"), Text("Холодная", "Cool") }, button);
            y += 30;
            moduleHealth = GUI.TextField(new Rect(x, y, 82, 25), moduleHealth, 8);
            GUI.Label(new Rect(x + 88, y, pw - 88, 28), Text("HP 0 = исходные; 1–10000", "HP 0 = authored; 1–10000"), small);
            y += 32;
            // Insertion is disabled for original maps, which cannot be edited, and the previous
            // enabled state is restored after the button.
            bool enabled = GUI.enabled; GUI.enabled = enabled && !document.Original;
            if (GUI.Button(new Rect(x, y, pw, 29), Text("Выбрать для вставки", "Select for insertion"), button))
            {
                // Health is parsed with the invariant culture, so "2.5" works whatever the system
                // locale is. The options are applied to a clone, and Bedrock cells are never
                // retinted or given health. Health 0 keeps each cell's authored value, and
                // modulePalette 2 writes palette 1. SelectModule then validates the clone again
                // before arming it.
                if (float.TryParse(moduleHealth, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float hp) && MapEditorAuthoring.ValidHealth(hp))
                { var copy = MapEditorModules.Clone(m); foreach (var c in copy.Cells) { if (c.MaterialId != "Bedrock") { if (modulePalette > 0) c.Palette = modulePalette - 1; if (hp > 0) c.Health = hp; } } SelectModule(copy); }
                else moduleMessage = Text("Некорректные HP.", "Invalid health.");
            }
            GUI.enabled = enabled; y += 34;
            if (GUI.Button(new Rect(x, y, pw, 27), Text("JSON / экспорт / импорт", "JSON / export / import"), button))
            {
                // Exports the selected module as indented JSON into the editor layer. Import goes
                // through the same text area.
                moduleJson = JsonUtility.ToJson(m, true);
                moduleJsonOpen = true;
            }
            GUI.EndScrollView();
        }
        // The name typed here is passed to SaveSelectedModule. The save button is active only
        // while the selection holds at least one cell or object.
        moduleName = GUI.TextField(new Rect(12, h - 102, w * .5f - 20, 27), moduleName, 100);
        bool can = GUI.enabled; GUI.enabled = can && selection.Count > 0;
        if (GUI.Button(new Rect(w * .5f, h - 102, w * .5f - 12, 27), Text("Выделение → мой модуль", "Selection → my module"), button)) SaveSelectedModule(moduleName);
        GUI.enabled = can;
        if (GUI.Button(new Rect(12, h - 69, 150, 25), Text("Импорт JSON", "Import JSON"), button)) { moduleJson = ""; moduleJsonOpen = true; }
        var messageRect = new Rect(170, h - 70, w - 182, 59);
        // Precedence of the message line: Unity hover tooltip, then the pad-focus tooltip, then
        // the last module message, then the usage hint.
        string tip = (string.IsNullOrEmpty(GUI.tooltip) ? WorkspaceTooltip : GUI.tooltip) ?? moduleMessage ?? Text("Выделите прямоугольник или Ctrl-многовыбор; встроенные модули и уже вставленные карты не изменяются.", "Select a rectangle or Ctrl multi-selection. Built-ins and inserted maps remain independent.");
        GUI.Label(messageRect, tip, small);
        GUI.EndGroup();
    }
    void DrawModuleJsonGui(float w, float h)
    {
        // Paints an opaque backdrop so the catalogue under this layer cannot show through.
        var oldColor = GUI.color; GUI.color = new Color(.1f, .15f, .18f, 1); GUI.DrawTexture(new Rect(0, 0, w, h), Texture2D.whiteTexture); GUI.color = oldColor;
        GUI.Label(new Rect(12, 8, w - 70, 28), Text("JSON ПОСТРОЙКИ", "BUILDING JSON"), title);
        if (GUI.Button(new Rect(w - 45, 8, 32, 28), "X", button)) CloseModuleLayer();
        var e = Event.current;
        if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Escape) { CloseModuleLayer(); e.Use(); }
        GUI.Box(new Rect(8, 36, w - 16, h - 46), GUIContent.none);
        GUI.Label(new Rect(20, 47, w - 40, 27), Text("JSON одного модуля · сохранения кампании не затрагиваются", "One module JSON · campaign saves are separate"), label);
        // The text area accepts up to 1,048,576 characters, which bounds the size of one pasted
        // module.
        GUI.SetNextControlName("MapEditorModuleJson"); moduleJson = GUI.TextArea(new Rect(20, 80, w - 40, h - 155), moduleJson, 1_048_576);
        if (GUI.Button(new Rect(20, h - 65, 140, 30), Text("Копировать", "Copy"), button)) GUIUtility.systemCopyBuffer = moduleJson;
        if (GUI.Button(new Rect(168, h - 65, 140, 30), Text("Вставить буфер", "Paste"), button)) moduleJson = GUIUtility.systemCopyBuffer ?? "";
        // After a successful import, the user module list is reloaded, the imported module is
        // selected, the catalogue switches to "My modules" and the JSON layer closes. On failure
        // the layer stays open with the store's error text.
        if (GUI.Button(new Rect(316, h - 65, 140, 30), Text("Импортировать", "Import"), button))
        { if (moduleStore.TryImportJson(moduleJson, out var id)) { RefreshModules(); moduleStore.TryLoad(id, out catalogueSelection); moduleSource = 2; moduleJsonOpen = false; moduleMessage = Text("Импорт выполнен; конфликт ID создаёт копию.", "Imported; ID conflicts create a copy."); } else moduleMessage = moduleStore.LastError; }
        if (GUI.Button(new Rect(w - 156, h - 65, 136, 30), Text("Назад", "Back"), button)) CloseModuleLayer();
        GUI.Label(new Rect(20, h - 33, w - 40, 28), moduleMessage ?? "", small);
        // Consumes any mouse, key or wheel event still unused, so this layer acts as a modal and
        // nothing drawn later in the pass reacts.
        if (e.isMouse || e.isKey || e.type == EventType.ScrollWheel) if (e.type != EventType.Used) e.Use();
    }
    /// <summary>
    /// Destroys every cached preview texture and empties the cache and its order queue together so
    /// the two stay consistent.
    /// </summary>
    void ReleaseModulePreviews()
    { foreach (var texture in modulePreviews.Values) if (texture) Destroy(texture); modulePreviews.Clear(); modulePreviewOrder.Clear(); }
    /// <summary>
    /// Builds or returns a cached texture with one pixel per module cell. Unity textures have row 0
    /// at the bottom, so index y * Width + x keeps the module upright. A cell's colour is its
    /// material colour times the regional tint and the palette tint, and cells whose material id is
    /// not recognised keep the dark background. Object positions are clamped into the module and
    /// marked red for barrels, yellow for lights and green otherwise.
    /// </summary>
    Texture2D ModulePreview(MapEditorModuleSnapshot module)
    {
        if (modulePreviews.TryGetValue(module, out var cached)) return cached;
        // Evicts the oldest entries until there is room, so the cache never exceeds 64 textures.
        // Entries already gone are skipped.
        while (modulePreviews.Count >= 64) { var old = modulePreviewOrder.Dequeue(); if (modulePreviews.TryGetValue(old, out var used)) { if (used) Destroy(used); modulePreviews.Remove(old); } }
        var pixels = new Color32[module.Width * module.Height]; for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(33, 46, 51, 255);
        foreach (var c in module.Cells) if (MapEditorModules.Material(c.MaterialId, out var m)) pixels[c.Y * module.Width + c.X] = BlockMaterials.Color(m) * WorldRegionalPalette.Tint(m, module.RegionStyle) * MapEditorPalettes.Tint(m, c.Palette);
        foreach (var o in module.Objects) { int cx = Mathf.Clamp(Mathf.FloorToInt(o.Position.x), 0, module.Width - 1), cy = Mathf.Clamp(Mathf.FloorToInt(o.Position.y), 0, module.Height - 1); pixels[cy * module.Width + cx] = o.Kind == "barrel" ? Color.red : o.Kind == "light" ? Color.yellow : Color.green; }
        // Apply(false, true) uploads the pixels and makes the texture non-readable, dropping its
        // CPU-side copy because it is never written again.
        var preview = new Texture2D(module.Width, module.Height, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp }; preview.SetPixels32(pixels); preview.Apply(false, true); modulePreviews.Add(module, preview); modulePreviewOrder.Enqueue(module); return preview;
    }
    /// <summary>
    /// Builds and draws previews only during Repaint, so Layout and input events cost nothing here.
    /// </summary>
    void DrawModulePreview(MapEditorModuleSnapshot module, Rect rect)
    { if (Event.current.type != EventType.Repaint) return; GUI.DrawTexture(rect, ModulePreview(module), ScaleMode.ScaleToFit, false); }
    /// <summary>
    /// Returns true when module placement handled the event and later canvas handling must be
    /// skipped. An open catalogue swallows every canvas event. Escape anywhere, or a right click on
    /// the canvas, cancels placement. A left press inserts, and a left drag is consumed so it
    /// cannot start painting.
    /// </summary>
    bool HandleModuleCanvasInput(Event e)
    {
        if (moduleCatalogueOpen) return true;
        if (moduleGhost == null) return false;
        if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Escape) { moduleGhost = null; e.Use(); return true; }
        if (!canvas.Contains(e.mousePosition)) return false;
        if (e.type == EventType.MouseDown && e.button == 1) { moduleGhost = null; e.Use(); return true; }
        if (e.button == 0 && (e.type == EventType.MouseDown || e.type == EventType.MouseDrag))
        {
            // The clicked cell minus the module's anchor gives its origin. For example, pointer
            // world (12.7, 5.2) gives cell (12, 5), and anchor (2, 0) gives origin (10, 5).
            if (e.type == EventType.MouseDown) { var world = PointerWorld(e.mousePosition); InsertSelectedModule(new Vector2Int(Mathf.FloorToInt(world.x), Mathf.FloorToInt(world.y)) - moduleGhost.Anchor); }
            e.Use(); return true;
        }
        return e.type == EventType.MouseUp;
    }
    void DrawModuleGhost()
    {
        // Called from inside the canvas group, where the mouse position is group-relative. Adding
        // canvas.position converts it back to the outer coordinates that PointerWorld expects.
        if (moduleGhost == null || moduleCatalogueOpen) return;
        if (nativeGuiScope && !hasNativeWindowPointer) return;
        var mouse = nativeGuiScope ? nativeWindowPointer : Event.current.mousePosition + canvas.position;
        var world = PointerWorld(mouse); var origin = new Vector2Int(Mathf.FloorToInt(world.x), Mathf.FloorToInt(world.y)) - moduleGhost.Anchor;
        // The placement check runs only when something relevant changes. RebuildOverview resets
        // ghostLayout to null, so every edit forces a recheck.
        if (ghostLayout != document.Layout || ghostSnapshot != moduleGhost || ghostOrigin != origin) { ghostValid = MapEditorModuleInsertion.Preview(document, moduleGhost, origin, out ghostError); ghostLayout = document.Layout; ghostSnapshot = moduleGhost; ghostOrigin = origin; }
        // Greenish when the placement is valid and reddish when it is not, both at 65 % opacity,
        // so the map stays visible underneath.
        bool valid = ghostValid; var color = GUI.color; GUI.color = new Color(valid ? .35f : 1, valid ? 1 : .25f, .4f, .65f);
        // WorldToCanvas returns a cell's top-left corner, which is at world y + 1 because world y
        // grows upward while screen y grows downward.
        foreach (var c in moduleGhost.Cells)
        { var p = WorldToCanvas(new Vector2(origin.x + c.X, origin.y + c.Y + 1)); GUI.DrawTexture(new Rect(p.x, p.y, zoom, zoom), Texture2D.whiteTexture); }
        // Object markers are offset by half a cell left and up so that each square is centred on
        // the object's position.
        foreach (var o in moduleGhost.Objects) { var p = WorldToCanvas(o.Position + origin + new Vector2(-.5f, .5f)); DrawBorder(p, zoom, zoom, valid ? Color.yellow : Color.red); }
        GUI.color = color;
        var top = WorldToCanvas(new Vector2(origin.x, origin.y + moduleGhost.Height));
        DrawBorder(top, moduleGhost.Width * zoom, moduleGhost.Height * zoom, valid ? Color.green : Color.red);
        // The placement error replaces the status text on each pass in which the ghost is invalid.
        if (!valid) status = ghostError;
    }

    /// <summary>
    /// Parses the health text with the invariant culture and returns -1 for unparsable, infinite or
    /// NaN input.
    /// </summary>
    float SelectedHealth => float.TryParse(healthText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) && float.IsFinite(v) ? v : -1;
    /// <summary>
    /// Drops the selection and any drag or resize preview, and reloads the resize fields from the
    /// current layout so a newly opened map starts from its own size.
    /// </summary>
    void ResetAuthoringTools()
    {
        selection.Clear(); selecting = moving = resizeConfirm = false; moveDelta = Vector2Int.zero; resizePreview = null; editWidth = document.Layout.Width; editHeight = document.Layout.Height;
    }
    /// <summary>
    /// Six material buttons for enum values 1 to 6, labelled with the names array in the same
    /// order. Choosing one switches to the Brush tool, turns off the eraser and marker tool, and
    /// resets the palette to 0.
    /// </summary>
    void DrawMaterialIcons(Rect area)
    {
        string[] names = { Text("Земля", "Dirt"), Text("Камень", "Stone"), Text("Дерево", "Wood"), Text("Металл", "Metal"), Text("Стекло", "Glass"), Text("Коренная порода", "Bedrock") };
        float w = (area.width - 6) / 6;
        for (int i = 0; i < 6; i++)
        {
            var m = (BlockMaterial)(i + 1); var r = new Rect(area.x + i * (w + 1), area.y, w, area.height);
            string tip = names[i] + " · " + (m == BlockMaterial.Bedrock ? Text("Неразрушаемая", "Indestructible") : Text("Прочность ", "Health ") + BlockMaterials.Health(m));
            var old = GUI.backgroundColor; if (material == m && !eraseTool) GUI.backgroundColor = new Color(.4f, .72f, .5f);
            if (GUI.Button(r, new GUIContent("", tip), button)) { material = m; eraseTool = false; markerTool = false; authorTool = AuthorTool.Brush; palette = 0; }
            // Draws the material's base tile sprite by converting its atlas rectangle to UVs, the
            // same way DrawNativeSprite does.
            var sprite = WorldVisuals.Tile(m, 0, false, 0, 0); var sr = sprite.textureRect; var texture = sprite.texture;
            GUI.DrawTextureWithTexCoords(new Rect(r.x + 3, r.y + 3, 20, 20), texture, new Rect(sr.x / texture.width, sr.y / texture.height, sr.width / texture.width, sr.height / texture.height));
            GUI.Label(new Rect(r.x + 25, r.y + 4, r.width - 28, 22), names[i], small);
            GUI.backgroundColor = old;
        }
    }
    /// <summary>
    /// The right-hand panel for the current author tool. It is hidden during module placement or
    /// while the module catalogue is open. Every edit control in it is disabled for original maps,
    /// and the incoming GUI.enabled state is restored at the end.
    /// </summary>
    void DrawAuthoringTools()
    {
        if (moduleGhost != null || moduleCatalogueOpen) return;
        if (!toolsVisible) return;
        toolsRect = new Rect(Mathf.Max(230, GuiWidth - 332), 155, 318, Mathf.Max(160, GuiHeight - 230));
        GUI.Box(toolsRect, GUIContent.none); float y = toolsRect.y + 10, x = toolsRect.x + 10, w = toolsRect.width - 20;
        DrawWorkspaceToolIcons(new Rect(x, y, w, 54));
        y += 64;
        bool editable = GUI.enabled; GUI.enabled = editable && !document.Original;
        if (authorTool == AuthorTool.Brush || authorTool == AuthorTool.Selection)
        {
            if (authorTool == AuthorTool.Selection)
            {
                // The live counts come from the shared selection, which both canvas selection and
                // the module capture read.
                GUI.Label(new Rect(x, y, w, 42), Text("Выбрано: ", "Selected: ") + selection.Cells.Count + Text(" блоков, ", " cells, ") + selection.Objects.Count + Text(" объектов. Ctrl — добавить. Перетащите выбранное.", " objects. Ctrl adds. Drag the selection."), small); y += 45;
            }
            GUI.Label(new Rect(x, y, w, 20), Text("Цветовая схема материала", "Material palette"), small); y += 22;
            palette = GUI.Toolbar(new Rect(x, y, w, 28), palette, new[] { Text("Исходная", "Original"), Text("Тёплая", "Warm"), Text("Холодная", "Cool") }, button); y += 35;
            GUI.Label(new Rect(x, y, w, 20), Text("Прочность 1–10000; 0 — исходная", "Health 1–10000; 0 restores default"), small); y += 22;
            healthText = GUI.TextField(new Rect(x, y, 110, 26), healthText, 8);
            GUI.Label(new Rect(x + 116, y, w - 116, 26), Text("Базовая: ", "Base: ") + BlockMaterials.Health(material), small); y += 34;
            if (material == BlockMaterial.Bedrock) GUI.Label(new Rect(x, y, w, 25), Text("Коренная порода неразрушаема.", "Bedrock is indestructible."), small);
            if (authorTool == AuthorTool.Selection)
            {
                // Applies only palette and health (type null). Material and support stay as they
                // are.
                if (GUI.Button(new Rect(x, y, w, 30), Text("Применить цвет / прочность", "Apply palette / health"), button)) ApplySelection(null, true); y += 36;
                // Changes material while keeping cell properties: palette and health are passed as
                // null, and the current support toggle is applied because a type is given.
                if (GUI.Button(new Rect(x, y, w, 30), Text("Сменить материал блоков", "Change selected cell material"), button)) ApplySelection(material, false); y += 36;
                if (GUI.Button(new Rect(x, y, w, 30), Text("Заполнить область", "Fill rectangle"), button)) FillSelection(); y += 36;
                // Erasing is a material change to Empty, so it follows the same rules as a
                // material change.
                if (GUI.Button(new Rect(x, y, w, 30), Text("Очистить выбранные блоки", "Erase selected cells"), button)) ApplySelection(BlockMaterial.Empty, false); y += 36;
                // Runs as one atomic history entry, and the edit reports a change only when there
                // were selected objects to delete.
                if (GUI.Button(new Rect(x, y, w, 30), Text("Удалить выбранные объекты", "Delete selected objects"), button))
                    ApplyAuthoring(d => { MapEditorAuthoring.DeleteObjects(d, selection.Objects); return selection.Objects.Count > 0; }); y += 36;
                // Lists up to three selected objects, showing the per-object health override when
                // it is above 0 and the object's base health otherwise.
                foreach (var entry in MapEditorAuthoring.Objects(document).Where(e => selection.Objects.Contains(e.Key)).Take(3))
                { GUI.Label(new Rect(x, y, w, 28), entry.Name + (entry.BaseHealth > 0 ? " · HP " + (MapEditorAuthoring.ObjectProperties(document, entry.Key)?.Health > 0 ? MapEditorAuthoring.ObjectProperties(document, entry.Key).Health : entry.BaseHealth) : Text(" · без HP", " · no HP")), small); y += 28; }
            }
            else if (GUI.Button(new Rect(x, y, w, 28), eraseTool ? Text("Ластик выбран", "Erase selected") : Text("Ластик", "Erase"), button)) eraseTool = !eraseTool;
        }
        else if (authorTool == AuthorTool.Enemies || authorTool == AuthorTool.Npcs || authorTool == AuthorTool.Portals)
        {
            if (authorTool == AuthorTool.Portals)
            {
                // Index 1 of the toolbar means enemy-wave portals, and index 0 means hero-rescue
                // portals.
                enemyPortal = GUI.Toolbar(new Rect(x, y, w, 29), enemyPortal ? 1 : 0, new[] { Text("Спасение героя", "Hero rescue"), Text("Волны врагов", "Enemy waves") }, button) == 1; y += 34;
                GUI.Label(new Rect(x, y, w, 45), enemyPortal ? Text("Разрушаемый портал. Период / размер волны / предел живых врагов.", "Destructible portal. Period / wave size / live enemy cap.") : Text("Случайный доступный герой; разрушение прекращает волны и освобождает героя. Respawn арен ещё недоступен.", "Random available hero. Destroying it ends waves and rescues a hero. Arena respawn is unavailable."), small); y += 50;
                // The wave fields hold at most 3, 2 and 2 characters, which caps the period text
                // at three digits and the wave size and live limit at two.
                if (enemyPortal) { portalPeriod = GUI.TextField(new Rect(x, y, 84, 25), portalPeriod, 3); portalWave = GUI.TextField(new Rect(x + 95, y, 84, 25), portalWave, 2); portalLimit = GUI.TextField(new Rect(x + 190, y, 84, 25), portalLimit, 2); y += 32; }
            }
            // Wave portals need an enemy type, so the actor list is also shown for them. Any tool
            // other than Npcs lists enemies.
            if (authorTool != AuthorTool.Portals || enemyPortal)
            {
                var kind = authorTool == AuthorTool.Npcs ? AlphaActorKind.Npc : AlphaActorKind.Enemy;
                var actors = AlphaActorRegistry.All.Where(d => d.RuntimeReady && d.Kind == kind).OrderBy(d => d.Id).ToArray();
                float listH = Mathf.Max(90, toolsRect.yMax - y - 45);
                actorScroll = GUI.BeginScrollView(new Rect(x, y, w, listH), actorScroll, new Rect(0, 0, w - 20, actors.Length * 63));
                for (int i = 0; i < actors.Length; i++)
                {
                    // Rows are 63 px, and rows outside the visible scroll range are skipped so
                    // that icons load only for visible actors.
                    if (i * 63 + 63 < actorScroll.y || i * 63 > actorScroll.y + listH) continue;
                    var d = actors[i]; var old = GUI.backgroundColor; if (selectedActorId == d.Id) GUI.backgroundColor = new Color(.4f, .72f, .5f);
                    if (GUI.Button(new Rect(0, i * 63, w - 22, 59), new GUIContent("", d.Name + " · " + d.MovementRole + " · " + d.Ability), button)) selectedActorId = d.Id;
                    DrawActorIcon(d, new Rect(5, i * 63 + 5, 45, 45));
                    GUI.Label(new Rect(54, i * 63 + 4, w - 81, 52), d.Name + "\n" + d.BodySize.x + "×" + d.BodySize.y + " · HP " + d.Health + " · " + d.MovementRole, small);
                    GUI.backgroundColor = old;
                }
                GUI.EndScrollView(); y += listH;
            }
            GUI.Label(new Rect(x, toolsRect.yMax - 38, w, 30), Text("Выберите объект, затем нажмите на карте.", "Choose an object, then click the map."), small);
        }
        else
        {
            // Each field holds three characters, so at most 999 can be typed. Text that does not
            // parse leaves the previous value unchanged.
            GUI.Label(new Rect(x, y, w, 25), Text("Ширина 8–512 / высота 4–192", "Width 8–512 / height 4–192"), small); y += 29;
            var wt = GUI.TextField(new Rect(x, y, 130, 28), editWidth.ToString(), 3); var ht = GUI.TextField(new Rect(x + 155, y, 130, 28), editHeight.ToString(), 3); y += 37;
            // Any change to the target size drops the old preview and confirmation, so a
            // confirmation always refers to the size that was previewed.
            if (int.TryParse(wt, out int wv) && wv != editWidth) { editWidth = wv; resizeConfirm = false; resizePreview = null; }
            if (int.TryParse(ht, out int hv) && hv != editHeight) { editHeight = hv; resizeConfirm = false; resizePreview = null; }
            if (GUI.Button(new Rect(x, y, w, 30), Text("Предпросмотр размера", "Preview resize"), button)) { FinishInput(); resizePreview = MapEditorAuthoring.PreviewResize(document, editWidth, editHeight); resizeConfirm = false; }
            y += 39;
            if (resizePreview != null)
            {
                GUI.Label(new Rect(x, y, w, 65), resizePreview.Error ?? Text("Удалится блоков: ", "Cells removed: ") + resizePreview.RemovedCells + Text("; объектов: ", "; objects: ") + resizePreview.RemovedObjects.Length, small); y += 66;
                foreach (var item in resizePreview.RemovedObjects.Take(4)) { GUI.Label(new Rect(x, y, w, 20), item, small); y += 21; }
                // The confirmation toggle appears only when the preview needs it, but its 48 px of
                // space is kept either way.
                if (resizePreview.NeedsConfirmation) resizeConfirm = GUI.Toggle(new Rect(x, y, w, 45), resizeConfirm, Text("Подтверждаю удаление перечисленного содержимого", "Confirm removal of the listed content")); y += 48;
                // Resize is possible only on a copy, for a size the preview allows, and after
                // confirmation when content would be removed.
                GUI.enabled = editable && !document.Original && resizePreview.Allowed && (!resizePreview.NeedsConfirmation || resizeConfirm);
                if (GUI.Button(new Rect(x, y, w, 32), Text("Изменить размер", "Resize map"), button))
                {
                    string error = null;
                    // error is written by Resize inside the history edit and read back through the
                    // closure, so its message shows when no change is made.
                    ApplyAuthoring(d => MapEditorAuthoring.Resize(d, editWidth, editHeight, resizeConfirm, out error), () => error);
                    // The selection is cleared whatever the outcome, because selected coordinates
                    // may lie outside the new bounds.
                    selection.Clear(); resizePreview = null;
                }
            }
        }
        GUI.enabled = editable;
    }
    /// <summary>
    /// Loads an actor's PNG body and JSON frame metadata from Resources and caches the texture
    /// together with the UV rectangle of its idle frame, or of the first frame when there is no
    /// idle frame. When 64 icons are cached, the first key the dictionary enumerates is destroyed
    /// and removed from both maps. If either resource is missing, nothing is drawn or cached, so
    /// the next call tries the load again.
    /// </summary>
    void DrawActorIcon(AlphaActorDefinition d, Rect rect)
    {
        if (!actorIcons.TryGetValue(d.ArtResource, out var texture))
        {
            if (actorIcons.Count >= 64) { var first = actorIcons.Keys.First(); if (actorIcons[first]) Destroy(actorIcons[first]); actorIcons.Remove(first); actorIconRects.Remove(first); }
            var body = Resources.Load<TextAsset>(d.ArtResource + "-body"); var meta = Resources.Load<TextAsset>(d.ArtResource + "-meta");
            if (!body || !meta) return;
            // The 2×2 size is only a placeholder, because LoadImage resizes the texture to the
            // decoded image.
            texture = new Texture2D(2, 2, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point };
            texture.LoadImage(body.bytes);
            var data = JsonUtility.FromJson<AlphaSpriteData>(meta.text);
            var frame = data.frames.FirstOrDefault(f => f.state == "idle") ?? data.frames[0];
            // The metadata rectangle is authored in top-left image coordinates.
            // Unity's native GUI UV origin is bottom-left, so flip only the vertical rectangle.
            actorIcons[d.ArtResource] = texture;
            // Worked example: in a 256-pixel-high texture, a frame at y = 0 with height 64 gets v
            // = (256 - 0 - 64) / 256 = 0.75, which is the top quarter in Unity's UV space.
            actorIconRects[d.ArtResource] = new Rect(frame.rect[0] / texture.width, (texture.height - frame.rect[1] - frame.rect[3]) / texture.height, frame.rect[2] / texture.width, frame.rect[3] / texture.height);
        }
        GUI.DrawTextureWithTexCoords(rect, texture, actorIconRects[d.ArtResource]);
    }
    /// <summary>
    /// Destroys all cached actor textures and clears both the texture and the rectangle maps so
    /// they stay paired.
    /// </summary>
    void ReleaseActorIcons() { foreach (var t in actorIcons.Values) if (t) Destroy(t); actorIcons.Clear(); actorIconRects.Clear(); }
    /// <summary>
    /// Runs one edit as a single history entry. FinishInput comes first so that an open stroke or
    /// marker drag becomes its own entry. The status shows the history error first, then the edit's
    /// own error, then "No changes". Only a successful change rebuilds the overview and clears
    /// validation issues.
    /// </summary>
    bool ApplyAuthoring(Func<MapEditorDocument, bool> edit, Func<string> operationError = null)
    {
        FinishInput();
        bool changed = history.TryAtomic(edit, out var error); status = changed ? Text("Изменение применено. Ctrl+Z — одна отмена.", "Applied. Ctrl+Z undoes the whole change.") : error ?? operationError?.Invoke() ?? Text("Нет изменений.", "No changes.");
        if (changed) { RebuildOverview(); issues.Clear(); }
        return changed;
    }
    /// <summary>
    /// Palette and health are passed only for a property edit, and support only when a material
    /// type is given. Null leaves that property unchanged.
    /// </summary>
    void ApplySelection(BlockMaterial? type, bool properties)
    {
        string error = null;
        ApplyAuthoring(d => MapEditorAuthoring.ApplyProperties(d, selection, type, properties ? palette : null, properties ? SelectedHealth : null, type.HasValue ? support : null, out error), () => error);
    }
    /// <summary>
    /// Fills every position of a selected rectangle, including empty cells, or else only the
    /// individually selected cells. RectInt maxima are exclusive, so a rectangle from (2, 0) to (4,
    /// 2) yields the four cells (2..3, 0..1).
    /// </summary>
    void FillSelection()
    {
        var fill = new MapEditorSelection(); string error = null;
        if (selection.Rectangle != null)
        {
            var r = selection.Rectangle.Value; for (int y = r.yMin; y < r.yMax; y++) for (int x = r.xMin; x < r.xMax; x++) fill.Cells.Add(new Vector2Int(x, y));
        }
        else foreach (var cell in selection.Cells) fill.Cells.Add(cell);
        ApplyAuthoring(d => MapEditorAuthoring.ApplyProperties(d, fill, material, palette, SelectedHealth, support, out error), () => error);
    }
    /// <summary>
    /// Ends any selection or move drag and drops the move preview, so overlays return to the
    /// unmoved selection.
    /// </summary>
    void FinishAuthoringDrag() { selecting = moving = false; moveDelta = Vector2Int.zero; movePreviewError = null; }
    /// <summary>
    /// Input for the Selection, Enemies, Npcs, Portals and Resize tools. It returns true when the
    /// event is handled, so that brush painting in HandleCanvasInput does not also run.
    /// </summary>
    bool HandleAuthoringInput(Event e)
    {
        // Escape clears only a non-empty selection. Otherwise it is left for other handlers.
        if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Escape && selection.Count > 0) { selection.Clear(); FinishAuthoringDrag(); e.Use(); return true; }
        // A left release ends a drag wherever the pointer is, so a drag released outside the
        // canvas still completes.
        if (e.type == EventType.MouseUp && e.button == 0 && (selecting || moving))
        {
            if (selecting) selection.SelectRectangle(document, selectionStart, selectionEnd, selectionAdd);
            else if (moveDelta != Vector2Int.zero)
            {
                // The delta is copied because ApplyAuthoring calls FinishInput, which zeroes
                // moveDelta before the edit lambda runs.
                string error = null; var delta = moveDelta;
                if (ApplyAuthoring(d => MapEditorAuthoring.TryMove(d, selection, delta, out error), () => error))
                {
                    // After a move succeeds, the selection is shifted by the same delta so it
                    // stays on the moved cells. A rectangle at (2, 2) moved by (3, -1) becomes (5,
                    // 1).
                    var oldCells = selection.Cells.Select(p => p + delta).ToArray();
                    selection.Cells.Clear(); foreach (var p in oldCells) selection.Cells.Add(p);
                    if (selection.Rectangle != null) { var r = selection.Rectangle.Value; r.position += delta; selection.Rectangle = r; }
                }
            }
            FinishAuthoringDrag(); e.Use(); return true;
        }
        // Mouse events over the tool panel are swallowed so that clicks on its controls never
        // reach the canvas below.
        if (toolsVisible && toolsRect.Contains(e.mousePosition) && e.isMouse) return true;
        // Brush input and anything other than a left press or drag inside the canvas is passed on
        // to HandleCanvasInput.
        if (authorTool == AuthorTool.Brush || !canvas.Contains(e.mousePosition) || (e.type != EventType.MouseDown && e.type != EventType.MouseDrag) || e.button != 0) return false;
        if (document.Original) { status = Text("Оригинал защищён. Создайте копию.", "Original is protected. Create a copy."); e.Use(); return true; }
        var world = PointerWorld(e.mousePosition); var cell = new Vector2Int(Mathf.FloorToInt(world.x), Mathf.FloorToInt(world.y));
        if (authorTool == AuthorTool.Selection)
        {
            if (e.type == EventType.MouseDown)
            {
                FinishInput();
                // An object is hit when the pointer is inside its bounds or within 18 screen
                // pixels of its position. At zoom 8, a point 2 cells away is 16 px and counts. The
                // object whose bounds centre is nearest wins.
                var object_ = MapEditorAuthoring.Objects(document).Where(o => o.Bounds.Contains(world) || Vector2.Distance(o.Position, world) * zoom < 18).OrderBy(o => Vector2.Distance(o.Bounds.center, world)).FirstOrDefault();
                // Ctrl toggles the hit object, or else the cell when it is not empty, without
                // starting a drag.
                if (e.control) { if (object_ != null) selection.ToggleObject(object_.Key); else if (document.Layout.At(cell.x, cell.y) != BlockMaterial.Empty) selection.ToggleCell(cell); e.Use(); return true; }
                // Pressing on content that is already selected starts a move. Pressing anywhere
                // else starts a new rectangle, which is added to the selection when Shift is held.
                if (selection.Cells.Contains(cell) || (object_ != null && selection.Objects.Contains(object_.Key))) { moving = true; moveStart = cell; moveDelta = Vector2Int.zero; }
                else { selecting = true; selectionStart = selectionEnd = cell; selectionAdd = e.shift; }
            }
            else if (selecting) selectionEnd = cell;
            else if (moving && moveDelta != cell - moveStart)
            {
                // Show a validated preview while dragging; the committed edit uses
                // the same complete validation before entering history.
                moveDelta = cell - moveStart;
                // The check runs on a throwaway clone and only when the delta changes, and its
                // only output is the preview error that colours the overlay.
                MapEditorAuthoring.TryMove(MapEditorDocuments.Clone(document), selection, moveDelta, out movePreviewError);
                status = movePreviewError ?? Text("Предпросмотр перемещения. Отпустите ЛКМ для полной проверки.", "Move preview. Release to validate the whole operation.");
            }
        }
        else if (e.type == EventType.MouseDown)
        {
            // Placements stand on the bottom centre of the clicked cell, so cell (4, 7) gives feet
            // (4.5, 7).
            string error = null; var feet = new Vector2(cell.x + .5f, cell.y);
            if (authorTool == AuthorTool.Enemies || authorTool == AuthorTool.Npcs) ApplyAuthoring(d => MapEditorAuthoring.AddActor(d, selectedActorId, feet, out error), () => error);
            else if (authorTool == AuthorTool.Portals)
            {
                // A rescue portal is placed 0.9 cells above the feet.
                if (!enemyPortal) ApplyAuthoring(d => MapEditorAuthoring.AddRescue(d, feet + Vector2.up * .9f, out error), () => error);
                else ApplyAuthoring(d => { if (!int.TryParse(portalWave, out int wave) || !int.TryParse(portalLimit, out int limit) || !float.TryParse(portalPeriod, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float period) || string.IsNullOrEmpty(selectedActorId)) throw new InvalidOperationException("Укажите рабочий вид врага и параметры волны."); d.EnemyPortals = (d.EnemyPortals ?? Array.Empty<MapEditorEnemyPortal>()).Concat(new[] { new MapEditorEnemyPortal { Id = Guid.NewGuid().ToString("N"), Position = feet + Vector2.up * 1.1f, Period = period, WaveSize = wave, EnemyLimit = limit, CatalogIds = new[] { selectedActorId } } }).ToArray(); return true; }, null);
            }
        }
        // Every left press or drag inside the canvas that reaches this point is consumed, even
        // when the tool did nothing.
        e.Use(); return true;
    }
    void DrawSelectionOverlay()
    {
        // Cells and objects are drawn shifted by the live move delta, in red while the move
        // preview reports an error.
        foreach (var cell in selection.Cells) { var p = WorldToCanvas((Vector2)(cell + moveDelta) + Vector2.up); DrawBorder(p, zoom, zoom, movePreviewError == null ? new Color(.35f, 1, .8f) : Color.red); }
        foreach (var o in MapEditorAuthoring.Objects(document).Where(e => selection.Objects.Contains(e.Key)))
        { var b = o.Bounds; b.center += (Vector3)(Vector2)moveDelta; var p = WorldToCanvas(new Vector2(b.min.x, b.max.y)); DrawBorder(p, b.size.x * zoom, b.size.y * zoom, movePreviewError == null ? Color.yellow : Color.red); }
        // The rubber band is drawn from the top-left of the inclusive cell range. Start (2, 3) and
        // end (5, 1) give corner (2, 4) and a size of 4 × 3 cells.
        if (selecting) { var a = WorldToCanvas(new Vector2(Math.Min(selectionStart.x, selectionEnd.x), Math.Max(selectionStart.y, selectionEnd.y) + 1)); DrawBorder(a, (Math.Abs(selectionStart.x - selectionEnd.x) + 1) * zoom, (Math.Abs(selectionStart.y - selectionEnd.y) + 1) * zoom, Color.cyan); }
        // The resize outline is anchored at the map's bottom-left origin, so it shows what remains
        // after a resize. It is yellow when allowed and red when not.
        if (authorTool == AuthorTool.Resize && resizePreview != null) { var p = WorldToCanvas(new Vector2(0, resizePreview.Height)); DrawBorder(p, resizePreview.Width * zoom, resizePreview.Height * zoom, resizePreview.Allowed ? Color.yellow : Color.red); }
    }
    /// <summary>
    /// Adds the editor to a new child GameObject. SetParent with false keeps the new object's local
    /// transform. runTest and parent are required, while closed and text may be null.
    /// </summary>
    public static MapEditorController Create(Transform parent, Action<MapEditorTestRequest> runTest, Action closed, Func<string, string, string> text = null)
    {
        if (parent == null) throw new ArgumentNullException(nameof(parent));
        if (runTest == null) throw new ArgumentNullException(nameof(runTest));
        var owner = new GameObject("Map editor"); owner.transform.SetParent(parent, false);
        var editor = owner.AddComponent<MapEditorController>(); editor.runTest = runTest; editor.closed = closed; editor.localize = text; return editor;
    }
    /// <summary>
    /// Returns the localiser's choice, or the first (Russian) string when there is no localiser or
    /// it returns null.
    /// </summary>
    string Text(string ru, string en) => localize?.Invoke(ru, en) ?? ru;

    /// <summary>
    /// Opens original R01.01 only when no document is loaded yet, so reopening keeps the current
    /// map and its history. The store is created on first use, and the chooser opens last.
    /// </summary>
    public void Open()
    {
        IsOpen = true;
        if (document == null) OpenDocument(MapEditorDocuments.OpenOriginal("R01.01"));
        if (store == null) RefreshSaved();
        OpenMapChooser();
    }
    /// <summary>
    /// Only marks the editor open again. The document and history are left as they were when the
    /// test started.
    /// </summary>
    public void ResumeAfterTest() { IsOpen = true; }
    /// <summary>
    /// Draws with an identity GUI matrix so the editor uses raw pixel coordinates whatever scaling
    /// the caller set, and restores the caller's matrix even if drawing throws.
    /// </summary>
    public void DrawGui()
    {
        if (!IsOpen || document == null) return;
        var oldMatrix = GUI.matrix;
        try { GUI.matrix = Matrix4x4.identity; DrawEditorGui(); } finally { GUI.matrix = oldMatrix; }
    }
    int GuiWidth => nativeGuiScope ? nativeGuiViewport.x : Screen.width;
    int GuiHeight => nativeGuiScope ? nativeGuiViewport.y : Screen.height;
    /// <summary>
    /// Disabling the component ends any open stroke or marker drag, so it is recorded in history.
    /// </summary>
    void OnDisable() => FinishInput();
    /// <summary>
    /// Destroys every texture the editor created: the overview, actor icons, generated icons and
    /// module previews.
    /// </summary>
    void OnDestroy()
    {
        if (overview) Destroy(overview);
        ReleaseActorIcons(); ReleaseWorkspaceIcons(); ReleaseModulePreviews();
    }

    /// <summary>
    /// Edits a clone, so the caller's document is never changed. A new history is created, and its
    /// flag is true only for a non-original document whose Revision is 0. View, tools, module
    /// placement and chooser state are all reset for the new map.
    /// </summary>
    public void OpenDocument(MapEditorDocument next)
    {
        if (next == null) throw new ArgumentNullException(nameof(next));
        FinishInput();
        document = MapEditorDocuments.Clone(next);
        history = new MapEditorHistory(document, !document.Original && document.Revision == 0);
        issues.Clear(); showIssues = false; status = null; previousCell = null; markerDrag = null;
        ResetAuthoringTools();
        RebuildOverview(); Fit();
        ResetModuleTools();
        mapChooserOpen = false;
    }
    /// <summary>
    /// Replaces the module store with one bound to the given save backend and reloads the user
    /// module list.
    /// </summary>
    public void InitializeModuleLibrary(IMvpSaveBackend backend) { moduleStore = new MapEditorModuleStore(backend); RefreshModules(); }
    /// <summary>
    /// Returns a clone, so callers cannot change the module being placed.
    /// </summary>
    public MapEditorModuleSnapshot SelectedModule => MapEditorModules.Clone(moduleGhost);
    /// <summary>
    /// Creates a store with a null backend when none was set, and shows its LastError as the module
    /// message.
    /// </summary>
    void RefreshModules()
    {
        if (moduleStore == null) moduleStore = new MapEditorModuleStore(null);
        moduleStore.TryList(out userModules); moduleMessage = moduleStore.LastError;
    }
    /// <summary>
    /// Arms a validated clone of the module for placement and closes both catalogue layers. An
    /// invalid module leaves the current ghost unchanged and shows the error.
    /// </summary>
    public bool SelectModule(MapEditorModuleSnapshot module)
    {
        if (!MapEditorModules.Validate(module, out var error)) { status = error; return false; }
        FinishInput(); moduleGhost = MapEditorModules.Clone(module); moduleCatalogueOpen = false; moduleJsonOpen = false; markerTool = false;
        status = Text("ЛКМ — вставить, ПКМ / Esc — отменить. Красный контур означает ошибку.", "Click to insert; right click / Esc cancels. Red means invalid placement.");
        return true;
    }
    /// <summary>
    /// The insertion goes into history as one entry. The ghost remains armed afterwards, so the
    /// same building can be placed again.
    /// </summary>
    public bool InsertSelectedModule(Vector2Int origin)
    {
        FinishInput();
        bool ok = MapEditorModuleInsertion.TryInsert(history, document, moduleGhost, origin, out var error);
        status = ok ? Text("Постройка вставлена. Ctrl+Z отменяет всю вставку.", "Building inserted. Ctrl+Z undoes the whole insertion.") : error;
        if (ok) { RebuildOverview(); issues.Clear(); }
        return ok;
    }
    /// <summary>
    /// Captures the selected cells and objects into a new user module, reloads the library, selects
    /// the saved module and switches the catalogue to "My modules". Capture or save errors go to
    /// the module message.
    /// </summary>
    public bool SaveSelectedModule(string name)
    {
        FinishInput();
        if (!MapEditorModules.TryCapture(document, selection, name, out var module, out var error)) { moduleMessage = error; return false; }
        if (moduleStore == null) moduleStore = new MapEditorModuleStore(null);
        if (!moduleStore.TrySaveNew(module)) { moduleMessage = moduleStore.LastError; return false; }
        RefreshModules(); catalogueSelection = module; moduleSource = 2;
        moduleMessage = Text("Выделение сохранено как независимый модуль.", "Selection saved as an independent module."); return true;
    }
    void ResetModuleTools()
    {
        moduleGhost = null;
        moduleCatalogueOpen = false;
        materialCatalogueOpen = false;
        moduleJsonOpen = false;
        catalogueSelection = null;
    }
    /// <summary>
    /// Closes one layer per call: the JSON editor first, then the catalogue.
    /// </summary>
    void CloseModuleLayer() { if (moduleJsonOpen) moduleJsonOpen = false; else moduleCatalogueOpen = false; }
    /// <summary>
    /// Ends pending input before hiding the editor, so nothing is left half-recorded while the test
    /// runs.
    /// </summary>
    public void SuspendForTest() { FinishInput(); IsOpen = false; }
    /// <summary>
    /// Validates first, and any error-level issue blocks the test while keeping the edits. IsOpen
    /// is cleared before runTest is called. An exception from validation, compilation or runTest
    /// reopens the editor and shows the exception message in the status.
    /// </summary>
    public bool RequestTest()
    { if (document == null || runTest == null) return false; FinishInput(); try { issues = MapEditorValidation.Validate(document, true); showIssues = true; if (issues.Any(issue => issue.Error)) { status = Text("Исправьте ошибки перед тестом. Правки сохранены в памяти.", "Fix errors before testing. Your edits remain in memory."); return false; } var request = MapEditorDocuments.Compile(document); IsOpen = false; runTest(request); return true; } catch (Exception error) { IsOpen = true; status = Text("Тест не запущен: ", "Test could not start: ") + error.Message; return false; } }

    /// <summary>
    /// Lists stored maps once the store is ready. The status reports, in this order of priority:
    /// storage still pending, a listing failure, the first migration warning, or how many older
    /// maps were recovered.
    /// </summary>
    void RefreshSaved()
    {
        if (store == null) store = new MapEditorStore(null);
        storagePending = !store.IsReady;
        if (storagePending) status = Text("Перенос сохранённых копий…", "Recovering saved custom maps…");
        else if (!store.TryList(out savedMaps)) status = Text("Не удалось прочитать копии: ", "Could not read custom maps: ") + store.LastError;
        else if (store.MigrationWarnings.Count > 0) status = Text("Часть старых копий не перенесена. Исходные данные сохранены. Повторите перенос: ", "Some old maps could not be recovered. Source data is intact. Retry migration: ") + store.MigrationWarnings[0];
        else if (store.RecoveredMapCount > 0) status = Text("Доступны копии прежних версий: ", "Previous releases' maps available: ") + store.RecoveredMapCount;
    }
    /// <summary>
    /// Originals are never saved. On success, history is marked saved before the list is re-read,
    /// so the dirty marker and the unsaved dialog clear, and the new revision is shown.
    /// </summary>
    bool SaveDocument()
    {
        FinishInput(); if (document == null || document.Original) return false; if (store == null) store = new MapEditorStore(null);
        storagePending = !store.IsReady;
        if (!store.TrySave(document)) { status = Text("Сохранение не выполнено. Правки остаются в памяти: ", "Save failed. Your edits remain in memory: ") + store.LastError; return false; }
        history.MarkSaved(); RefreshSaved(); status = Text("Копия сохранена, версия ", "Custom map saved, revision ") + document.Revision; return true;
    }
    /// <summary>
    /// Runs the action at once, or holds it for the unsaved dialog when history is dirty. Input is
    /// always finished first so the dirty state is up to date.
    /// </summary>
    void Switch(Action action)
    {
        FinishInput();
        if (history != null && history.Dirty) { pendingSwitch = action; return; }
        action();
    }
    void CloseEditor() => Switch(() => { IsOpen = false; closed?.Invoke(); });
    /// <summary>
    /// Goes through Switch, so unsaved edits to the current copy are offered for saving before the
    /// new copy replaces it.
    /// </summary>
    void MakeCopy() => Switch(() => { OpenDocument(MapEditorDocuments.CreateCopy(document, document.Name + Text(" — копия", " — copy"))); status = Text("Новая копия. Сохраните её после правок.", "New copy. Save it after editing."); });

    /// <summary>
    /// Rebuilds the whole overview texture from the layout and tints each in-bounds cell that has a
    /// palette override. Resetting ghostLayout forces the module ghost to be checked again against
    /// the changed map.
    /// </summary>
    void RebuildOverview()
    {
        ghostLayout = null; if (overview) Destroy(overview); if (document?.Layout == null) return; var l = document.Layout;
        overview = new Texture2D(l.Width, l.Height, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp, name = "Map editor overview" };
        var pixels = new Color32[l.Blocks.Length]; for (int i = 0; i < pixels.Length; i++) pixels[i] = BlockMaterials.Color(l.Blocks[i]);
        foreach (var p in document.CellProperties ?? Array.Empty<MapEditorCellProperties>()) if (p.X >= 0 && p.Y >= 0 && p.X < l.Width && p.Y < l.Height) pixels[p.Y * l.Width + p.X] = (Color)pixels[p.Y * l.Width + p.X] * MapEditorPalettes.Tint(l.At(p.X, p.Y), p.Palette);
        overview.SetPixels32(pixels); overview.Apply(false); textureDirty = false;
    }
    /// <summary>
    /// Centres the map and picks the largest zoom at which it fits. The sizes are ints, so the
    /// division truncates: 1280 × 720 with a 128 × 64 map gives min(1044 / 128, 530 / 64) = min(8,
    /// 8) = 8.
    /// </summary>
    void Fit()
    {
        if (document == null) return; viewCenter = new Vector2(document.Layout.Width / 2f, document.Layout.Height / 2f);
        zoom = Mathf.Clamp(Mathf.Min(Mathf.Max(200, GuiWidth - 236) / document.Layout.Width, Mathf.Max(160, GuiHeight - 190) / document.Layout.Height), 1, 40);
    }
    /// <summary>
    /// Maps world coordinates to canvas-local pixels, with y flipped. At zoom 8, viewCenter (64,
    /// 32) and a 1252 × 500 canvas, point (65, 33) maps to (634, 242).
    /// </summary>
    Vector2 WorldToCanvas(Vector2 point)
    {
        return new Vector2(
            canvas.width * .5f + (point.x - viewCenter.x) * zoom,
            canvas.height * .5f - (point.y - viewCenter.y) * zoom);
    }
    /// <summary>
    /// The inverse of WorldToCanvas, but it measures from canvas.center, so it expects screen-space
    /// positions. Callers inside the canvas group must add canvas.position first.
    /// </summary>
    Vector2 PointerWorld(Vector2 point)
    {
        return new Vector2(viewCenter.x + (point.x - canvas.center.x) / zoom, viewCenter.y - (point.y - canvas.center.y) / zoom);
    }
    /// <summary>
    /// Styles are rebuilt on every pass from the current skin. The font is loaded once, and
    /// DrawEditorGui restores the previous skin font afterwards.
    /// </summary>
    void PrepareStyles()
    {
        if (!interfaceFont) interfaceFont = Resources.Load<Font>("SyvotixFonts/NotoSans-Regular");
        if (interfaceFont) GUI.skin.font = interfaceFont;
        label = new GUIStyle(GUI.skin.label) { fontSize = 14, wordWrap = true };
        small = new GUIStyle(label) { fontSize = 11 };
        title = new GUIStyle(label) { fontSize = 20, fontStyle = FontStyle.Bold };
        button = new GUIStyle(GUI.skin.button) { fontSize = 12, wordWrap = true };
    }
    /// <summary>
    /// Draws above other GUI at depth -100 and restores depth, font and enabled state in finally.
    /// The chooser, the JSON layer and the material catalogue each take over the whole pass while
    /// no dialog is pending. Otherwise the workspace is drawn, and canvas input runs after the
    /// canvas is drawn and before the tool panel is drawn.
    /// </summary>
    void DrawEditorGui()
    {
        if (!IsOpen || document == null) return;
        var oldDepth = GUI.depth; GUI.depth = -100; var oldFont = GUI.skin.font; bool oldEnabled = GUI.enabled;
        try
        {
            if (storagePending && store.IsReady) RefreshSaved();
            PrepareStyles(); BeginWorkspaceGui();
            if (mapChooserOpen) { DrawMapChooserScreen(); return; }
            if (moduleJsonOpen && pendingSwitch == null) { GUI.enabled = oldEnabled; DrawModuleCatalogueGui(); return; }
            if (materialCatalogueOpen && pendingSwitch == null) { GUI.enabled = oldEnabled; DrawMaterialCatalogueGui(); return; }
            GUI.Box(new Rect(0, 0, GuiWidth, GuiHeight), GUIContent.none);
            GUI.Label(new Rect(14, 7, 300, 30), Text("РЕДАКТОР КАРТ", "MAP EDITOR"), title);
            GUI.enabled = oldEnabled && pendingSwitch == null && !moduleCatalogueOpen && !materialCatalogueOpen;
            if (GUI.Button(new Rect(GuiWidth - 116, 8, 102, 29), Text("В меню", "Main menu"), button)) CloseEditor();
            DrawWorkspaceToolbar();
            // The bottom area grows to 150 px while issues are shown, which shrinks the canvas.
            float bottomHeight = showIssues && issues.Count > 0 ? 150 : 58;
            canvas = new Rect(14, 150, Mathf.Max(180, GuiWidth - 28), Mathf.Max(100, GuiHeight - 150 - bottomHeight)); GUI.Box(canvas, GUIContent.none); DrawCanvas();
            // No canvas input is taken while the unsaved dialog or the material catalogue is up.
            // HandleAuthoringInput checks the toolsRect from the previous pass, because the panel
            // is drawn after this call.
            if (pendingSwitch == null && !materialCatalogueOpen) HandleCanvasInput();
            DrawAuthoringTools();
            GUI.enabled = oldEnabled && pendingSwitch == null;
            DrawModuleCatalogueGui();
            DrawMaterialCatalogueGui();
            // Precedence of the status line: hover tooltip, then pad-focus tooltip, then the
            // status message, then the control hint.
            GUI.Label(new Rect(20, GuiHeight - bottomHeight + 5, GuiWidth - 40, 45), (string.IsNullOrEmpty(GUI.tooltip) ? WorkspaceTooltip ?? status : GUI.tooltip) ?? Text("ЛКМ — кисть / маркер. ПКМ — стереть. Средняя кнопка — сдвиг. Колесо — масштаб. Ctrl+Z / Ctrl+Y — отмена / повтор. Ctrl+S — сохранить.", "Left mouse: paint / marker. Right mouse: erase. Middle mouse: pan. Wheel: zoom. Ctrl+Z / Ctrl+Y: undo / redo. Ctrl+S: save."), small);
            if (showIssues && issues.Count > 0) DrawIssues(GuiHeight - bottomHeight + 46);
            // The dialog forces GUI.enabled on, because its buttons must work while everything
            // else is disabled.
            if (pendingSwitch != null) { GUI.enabled = true; DrawUnsavedDialog(); }
        }
        finally { GUI.depth = oldDepth; GUI.skin.font = oldFont; GUI.enabled = oldEnabled; }
    }
    /// <summary>
    /// Side list of the playable originals or the stored copies. Switching to copies re-reads
    /// storage. The current map is highlighted: copies match by MapId, originals only when the open
    /// document is that original.
    /// </summary>
    void DrawCatalogue()
    {
        GUI.Box(new Rect(8, 43, 204, GuiHeight - 51), GUIContent.none);
        bool original = GUI.Toggle(new Rect(15, 49, 95, 26), !customList, Text("69 исходных", "69 originals"), button);
        bool custom = GUI.Toggle(new Rect(111, 49, 94, 26), customList, Text("Мои копии", "My maps"), button);
        if (original && customList) customList = false; else if (custom && !customList) { customList = true; RefreshSaved(); }
        int count = customList ? savedMaps.Count : CampaignCatalog.PlayableLevelIds.Count;
        listScroll = GUI.BeginScrollView(new Rect(13, 82, 194, GuiHeight - 135), listScroll, new Rect(0, 0, 176, Mathf.Max(GuiHeight - 138, count * 47)));
        for (int i = 0; i < count; i++)
        {
            string id = customList ? savedMaps[i].MapId : CampaignCatalog.PlayableLevelIds[i];
            string title = customList ? savedMaps[i].Name : CampaignCatalog.GetLevel(id).Title;
            string row = (customList ? savedMaps[i].SourceMapId : id) + "\n" + title;
            bool current = customList ? document.MapId == id : document.Original && document.SourceMapId == id;
            var old = GUI.backgroundColor; if (current) GUI.backgroundColor = new Color(.4f, .7f, .45f);
            if (GUI.Button(new Rect(0, i * 47, 173, 43), row, button))
            {
                bool chosenCustom = customList;
                // chosenCustom and id are captured per row, so a deferred switch still loads the
                // row that was clicked. Load errors and exceptions only set the status and leave
                // the current map open.
                Switch(() =>
                {
                    try { if (!chosenCustom) OpenDocument(MapEditorDocuments.OpenOriginal(id)); else if (store.TryLoad(id, out var loaded)) OpenDocument(loaded); else status = Text("Копия не открыта. Текущие данные сохранены: ", "Map could not open. Current edits remain: ") + store.LastError; }
                    catch (Exception error) { status = error.Message; }
                });
            }
            GUI.backgroundColor = old;
        }
        GUI.EndScrollView();
        if (customList && count == 0) GUI.Label(new Rect(20, 91, 180, 80), storagePending ? Text("Перенос копий…", "Recovering maps…") : Text("Выберите исходную карту и создайте копию.", "Choose an original map and create a copy."), label);
        // The retry-migration button is disabled while storage is still pending, and a retry
        // re-lists the maps straight away.
        bool wasEnabled = GUI.enabled; GUI.enabled = wasEnabled && !storagePending; if (customList && GUI.Button(new Rect(16, GuiHeight - 45, 188, 28), Text("Повторить перенос", "Retry migration"), button)) { store.RetryLegacyMigration(); RefreshSaved(); } GUI.enabled = wasEnabled;
    }
    /// <summary>
    /// A toolbar with text buttons: map info, name field, file and history actions, material
    /// buttons and view toggles. Most controls are disabled while the unsaved dialog is pending.
    /// </summary>
    void DrawToolbar()
    {
        float x = 226, available = GuiWidth - x - 14;
        GUI.Label(new Rect(x, 42, available, 20), document.SourceMapId + " · " + document.Layout.Width + " × " + document.Layout.Height + " · " + (document.Original ? Text("Оригинал: только просмотр", "Original: read only") : Text("Копия · ревизия ", "Copy · revision ") + document.Revision) + (history?.Dirty == true ? " *" : ""), small);
        GUI.enabled = pendingSwitch == null && !document.Original;
        GUI.SetNextControlName("MapEditorName");
        string name = GUI.TextField(new Rect(x, 64, Mathf.Max(160, available - 448), 27), document.Name ?? "", 100);
        // The rename goes through history, like every other change to the document.
        if (name != document.Name) history.Rename(name);
        GUI.enabled = pendingSwitch == null;
        float actions = GuiWidth - 446;
        if (GUI.Button(new Rect(actions, 64, 105, 27), Text("Создать копию", "Create copy"), button)) MakeCopy();
        GUI.enabled = pendingSwitch == null && !document.Original && !storagePending;
        if (GUI.Button(new Rect(actions + 110, 64, 86, 27), Text("Сохранить", "Save"), button)) SaveDocument();
        GUI.enabled = pendingSwitch == null && history?.CanUndo == true;
        if (GUI.Button(new Rect(actions + 201, 64, 73, 27), Text("Отмена", "Undo"), button)) { history.Undo(); RebuildOverview(); issues.Clear(); }
        GUI.enabled = pendingSwitch == null && history?.CanRedo == true;
        if (GUI.Button(new Rect(actions + 279, 64, 73, 27), Text("Повтор", "Redo"), button)) { history.Redo(); RebuildOverview(); issues.Clear(); }
        GUI.enabled = pendingSwitch == null;
        if (GUI.Button(new Rect(actions + 357, 64, 74, 27), Text("Вся карта", "Fit map"), button)) Fit();
        DrawMaterialIcons(new Rect(x, 97, Mathf.Max(260, available - 285), 27));
        if (GUI.Button(new Rect(GuiWidth - 285, 97, 113, 27), Text("Проверить", "Validate"), button))
        {
            FinishInput();
            issues = MapEditorValidation.Validate(document, true);
            showIssues = true; status = Text("Ошибок: ", "Errors: ") + issues.Count(i => i.Error) + Text("; предупреждений: ", "; warnings: ") + issues.Count(i => !i.Error);
        }
        var oldColor = GUI.backgroundColor; GUI.backgroundColor = new Color(.30f, .72f, .40f);
        if (GUI.Button(new Rect(GuiWidth - 166, 97, 152, 27), new GUIContent(Text("Играть на карте", "Play this map"), Text("Пробел / Enter / Start — вход; Пробел / Enter / A — готовность; F5 / Start — начать. Esc — редактор. Прогресс теста не сохраняется.", "Space / Enter / Start joins; Space / Enter / A confirms ready; F5 / Start begins. Esc returns to editing. Test progress is isolated.")), button)) RequestTest();
        GUI.backgroundColor = oldColor;
        markerTool = GUI.Toggle(new Rect(x, 127, 112, 21), markerTool, Text("Маркеры", "Move markers"), button);
        support = GUI.Toggle(new Rect(x + 120, 127, 157, 21), support, Text("Требует опору", "Requires support"));
        // Cycles the brush size 1 → 3 → 5 → 1.
        if (GUI.Button(new Rect(x + 285, 127, 80, 21), Text("Кисть ", "Brush ") + brushSize, button)) brushSize = brushSize == 1 ? 3 : brushSize == 3 ? 5 : 1;
        showMarkers = GUI.Toggle(new Rect(x + 374, 127, 140, 21), showMarkers, Text("Показать цели", "Show targets"));
        showObjects = GUI.Toggle(new Rect(x + 521, 127, 128, 21), showObjects, Text("Объекты", "Objects"));
        toolsVisible = GUI.Toggle(new Rect(GuiWidth - 121, 127, 107, 21), toolsVisible, Text("Инструменты", "Tools"), button);
    }
    /// <summary>
    /// A modal grid of every available material, seven per row in 44 px cells. With 20 materials it
    /// is 84 + 3 × 44 = 216 px high. The box is clamped to stay 8 px inside the GUI area. Picking a
    /// material switches to the Brush tool with the default palette and drops the ghost. Escape
    /// closes the grid, and the remaining input is consumed.
    /// </summary>
    void DrawMaterialCatalogueGui()
    {
        if (!materialCatalogueOpen) return;
        var materials = AvailableMaterials; const int columns = 7; const float cell = 44;
        float catalogueWidth = columns * cell + 24, catalogueHeight = 84 + Mathf.Ceil((float)materials.Length / columns) * cell;
        Rect box = new(Mathf.Clamp(GuiWidth * .5f - catalogueWidth * .5f, 8, GuiWidth - catalogueWidth - 8),
            Mathf.Clamp(155, 8, GuiHeight - catalogueHeight - 8), catalogueWidth, catalogueHeight);
        GUI.Box(box, GUIContent.none);
        GUI.Label(new Rect(box.x + 12, box.y + 10, catalogueWidth - 60, 28), Text("МАТЕРИАЛЫ", "MATERIALS"), title);
        if (WorkspaceButton(new Rect(box.x + catalogueWidth - 42, box.y + 10, 30, 30), Text("Закрыть каталог", "Close catalogue"),
                r => GUI.DrawTexture(r, WorkspaceIcon(6), ScaleMode.ScaleToFit))) materialCatalogueOpen = false;
        for (int i = 0; i < materials.Length; i++)
        {
            var item = materials[i];
            // Lists the names of the allowed palettes among indices 0–2 for this material.
            string names = string.Join(" / ", Enumerable.Range(0, 3).Where(p => MapEditorPalettes.Allowed(item, p)).Select(p => MapEditorPalettes.Name(item, p)));
            string tip = (item == BlockMaterial.Leaves ? Text("Листва", "Leaves") : item.ToString()) + " · "
                + (item == BlockMaterial.Bedrock ? Text("неразрушаемый", "indestructible") : "HP " + BlockMaterials.Health(item)) + "\n" + names;
            if (WorkspaceButton(new Rect(box.x + 12 + i % columns * cell, box.y + 48 + i / columns * cell, cell - 4, cell - 4), tip,
                    r => DrawNativeSprite(WorldVisuals.Tile(item, 0, false, 0, 0), r), item == material))
            { FinishInput(); material = item; palette = 0; moduleGhost = null; eraseTool = markerTool = false; authorTool = AuthorTool.Brush; materialCatalogueOpen = false; }
        }
        var e = Event.current; if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Escape) { materialCatalogueOpen = false; e.Use(); }
        if (e.isMouse || e.isKey || e.type == EventType.ScrollWheel) { if (e.type != EventType.Used) e.Use(); }
    }

    /// <summary>
    /// Draws the map in a clipped canvas group. Below zoom 9 the whole overview texture is
    /// stretched over the map. At zoom 9 and above, only the visible cells are drawn as
    /// neighbour-aware tiles. Objects, markers, the selection overlay and the module ghost are
    /// drawn on top, in that order.
    /// </summary>
    void DrawCanvas()
    {
        var layout = document.Layout;
        GUI.BeginGroup(canvas);
        var oldColor = GUI.color; GUI.color = new Color(0.12f, 0.18f, 0.22f);
        GUI.DrawTexture(new Rect(0, 0, canvas.width, canvas.height), Texture2D.whiteTexture);
        GUI.color = oldColor;
        Vector2 top = WorldToCanvas(new Vector2(0, layout.Height));
        // Uploads pixels changed by painting, once per pass instead of once per painted cell.
        if (textureDirty) { overview.Apply(false); textureDirty = false; }
        if (zoom < 9)
        {
            GUI.DrawTexture(new Rect(top.x, top.y, layout.Width * zoom, layout.Height * zoom), overview, ScaleMode.StretchToFill, true);
        }
        else
        {
            // Only draw currently visible cells when zoomed in.
            int left = Mathf.Clamp(Mathf.FloorToInt(viewCenter.x - canvas.width / zoom / 2), 0, layout.Width - 1);
            // Visible cell range, clamped into the map. At viewCenter (64, 32), zoom 10 and a 600
            // px wide canvas, columns 34..94 are drawn.
            int right = Mathf.Clamp(Mathf.CeilToInt(viewCenter.x + canvas.width / zoom / 2), 0, layout.Width - 1);
            int bottom = Mathf.Clamp(Mathf.FloorToInt(viewCenter.y - canvas.height / zoom / 2), 0, layout.Height - 1);
            int oldTop = Mathf.Clamp(Mathf.CeilToInt(viewCenter.y + canvas.height / zoom / 2), 0, layout.Height - 1);
            for (int y = bottom; y <= oldTop; y++) for (int x = left; x <= right; x++)
                {
                    var material = layout.At(x, y);
                    if (material == BlockMaterial.Empty) continue;
                    // The tile choice depends on empty neighbours: bit 1 above, 2 right, 4 below,
                    // 8 left, so empty space above and to the left gives mask 9. (x + y) & 3 gives
                    // a variant from 0 to 3.
                    bool exposed = layout.At(x, y + 1) == BlockMaterial.Empty;
                    int mask = (exposed ? 1 : 0) | (layout.At(x + 1, y) == BlockMaterial.Empty ? 2 : 0)
                        | (layout.At(x, y - 1) == BlockMaterial.Empty ? 4 : 0) | (layout.At(x - 1, y) == BlockMaterial.Empty ? 8 : 0);
                    var tile = WorldVisuals.Tile(material, 0, exposed, (x + y) & 3, mask); var r = tile.textureRect; var t = tile.texture;
                    var p = WorldToCanvas(new Vector2(x, y + 1)); GUI.color = MapEditorPalettes.Tint(material, MapEditorAuthoring.CellProperties(document, x, y)?.Palette ?? 0);
                    // Each tile is drawn 0.05 px larger than the cell, so neighbouring tiles
                    // overlap by a fraction of a pixel.
                    GUI.DrawTextureWithTexCoords(new Rect(p.x, p.y, zoom + .05f, zoom + .05f), t, new Rect(r.x / t.width, r.y / t.height, r.width / t.width, r.height / t.height));
                    GUI.color = oldColor;
                    // At zoom 18 or more, a small amber dot marks cells flagged as needing
                    // support.
                    if (zoom >= 18 && layout.RequiresSupport[y * layout.Width + x]) { GUI.color = new Color(1f, .77f, .25f); GUI.DrawTexture(new Rect(p.x + 1, p.y + zoom - 3, 2, 2), Texture2D.whiteTexture); GUI.color = oldColor; }
                }
        }
        DrawBorder(top, layout.Width * zoom, layout.Height * zoom, new Color(.55f, .65f, .7f));
        if (showObjects)
        {
            foreach (var p in layout.Props) if (p != null) Dot(p.Position, new Color(.4f, .7f, .45f), "");
            foreach (var h in layout.Hazards) if (h != null) Dot(h.Position, new Color(1, .3f, .15f), "!");
            foreach (var e in layout.Equipment) if (e != null) Dot(e.Position, new Color(.4f, .75f, 1f), "T");
            foreach (var s in layout.EnemySpawns) if (s != null) Dot(s.Position, new Color(1, .5f, .2f), "E");
            foreach (var b in layout.BarrelPositions) Dot(b, new Color(.95f, .35f, .15f), "B");
            foreach (var c in layout.Loot) if (c != null) Dot(c.Position, new Color(.8f, .9f, .4f), "+");
            foreach (var l in layout.Lights) if (l != null) Dot(l.Position, new Color(1, .9f, .6f), "L");
            // Actor icons are sized to the definition and stand centred on the feet. When the
            // catalogue id is unknown, only the labelled dot is drawn.
            foreach (var actor in document.Placements ?? Array.Empty<AlphaActorPlacement>()) if (actor != null) { if (AlphaActorRegistry.TryGet(actor.CatalogId, out var definition)) { var p = WorldToCanvas(actor.Feet + new Vector2(-definition.Width * .5f, definition.Height)); DrawActorIcon(definition, new Rect(p.x, p.y, definition.Width * zoom, definition.Height * zoom)); } Dot(actor.Feet + Vector2.up * .9f, actor.Kind == "Enemy" ? new Color(1, .5f, .2f) : new Color(.5f, .9f, 1), actor.Kind == "Enemy" ? "E" : "N"); }
            foreach (var portal in document.EnemyPortals ?? Array.Empty<MapEditorEnemyPortal>()) Dot(portal.Position, new Color(.9f, .3f, 1), Text("ВОЛНЫ", "WAVES"));
            foreach (var story in document.Story.Objects ?? Array.Empty<AlphaStoryObject>()) if (story != null) Dot(story.Feet + Vector2.up * .9f, new Color(.85f, .5f, 1), story.Kind == "DestroyProp" ? "D" : "S");
        }
        if (showMarkers)
        {
            foreach (var m in MapEditorDocuments.Markers(document))
            {
                string text; Color color;
                switch (m.Kind)
                {
                    case MapEditorMarkerKind.Spawn: text = Text("СТАРТ", "START"); color = Color.green; break;
                    case MapEditorMarkerKind.Exit: text = Text("ВЫХОД", "EXIT"); color = Color.cyan; break;
                    case MapEditorMarkerKind.Rescue: text = Text("СПАСЕНИЕ ", "RESCUE ") + (m.Index + 1); color = Color.yellow; break;
                    case MapEditorMarkerKind.Checkpoint: text = "CP " + (m.Index + 1); color = new Color(.5f, .8f, 1); break;
                    case MapEditorMarkerKind.Boss: text = Text("БОСС", "BOSS"); color = Color.red; break;
                    default: text = Text("УЗЕЛ", "NODE"); color = Color.magenta; break;
                }
                Dot(m.Position, color, text);
            }
        }
        DrawSelectionOverlay();
        DrawModuleGhost();
        GUI.color = oldColor;
        GUI.EndGroup();
    }
    /// <summary>
    /// Draws a 1-pixel outline from a top-left corner. The right and bottom lines sit at top +
    /// width and top + height, so the outline covers width + 1 pixels.
    /// </summary>
    void DrawBorder(Vector2 top, float width, float height, Color color)
    {
        var old = GUI.color; GUI.color = color;
        GUI.DrawTexture(new Rect(top.x, top.y, width, 1), Texture2D.whiteTexture);
        GUI.DrawTexture(new Rect(top.x, top.y + height, width, 1), Texture2D.whiteTexture);
        GUI.DrawTexture(new Rect(top.x, top.y, 1, height), Texture2D.whiteTexture);
        GUI.DrawTexture(new Rect(top.x + width, top.y, 1, height), Texture2D.whiteTexture);
        GUI.color = old;
    }
    /// <summary>
    /// Skips points well outside the canvas. A one-character caption is drawn only at zoom 5 or
    /// more, while longer captions always show.
    /// </summary>
    void Dot(Vector2 world, Color color, string caption)
    {
        Vector2 p = WorldToCanvas(world);
        if (p.x < -10 || p.y < -24 || p.x > canvas.width + 10 || p.y > canvas.height + 10) return;
        var old = GUI.color; GUI.color = color; GUI.DrawTexture(new Rect(p.x - 3, p.y - 3, 6, 6), Texture2D.whiteTexture);
        if (!string.IsNullOrEmpty(caption) && (zoom >= 5 || caption.Length > 1)) GUI.Label(new Rect(p.x + 5, p.y - 15, 145, 22), caption, small);
        GUI.color = old;
    }
    /// <summary>
    /// Ends a stroke or drag. For a marker drag, the final position is read, the marker is put back
    /// at its start, and a single history move is recorded from start to end, so the whole drag is
    /// one undo step.
    /// </summary>
    void FinishInput() { previousCell = null; FinishAuthoringDrag(); if (markerDrag != null && document != null && history != null) { var end = MapEditorDocuments.MarkerPosition(document, markerDrag.Kind, markerDrag.Index); MapEditorDocuments.SetMarker(document, markerDrag.Kind, markerDrag.Index, markerDragBefore); history.MoveMarker(markerDrag.Kind, markerDrag.Index, end); markerDrag = null; } history?.EndStroke(); }
    /// <summary>
    /// Paints a square brush centred on the cell: brush size 3 gives r = 1 and a 3 × 3 square.
    /// Painting checks health first, and erasing skips that check. Erasing writes Empty with
    /// support off, palette 0 and health 0. Only the cells that history reports as changed update
    /// their overview pixel.
    /// </summary>
    void PaintAt(Vector2Int cell, bool erase)
    {
        if (!erase && !MapEditorAuthoring.ValidHealth(SelectedHealth)) { status = Text("Прочность: 1–10000 или 0 для исходного значения.", "Health must be 1–10000, or 0 for the default."); return; }
        int r = brushSize / 2;
        for (int y = cell.y - r; y <= cell.y + r; y++) for (int x = cell.x - r; x <= cell.x + r; x++)
            {
                if (!history.PaintProperties(x, y, erase ? BlockMaterial.Empty : material, !erase && support, erase ? 0 : palette, erase ? 0 : Mathf.Max(0, SelectedHealth))) continue;
                overview.SetPixel(x, y, MapEditorPalettes.CellColor(document, x, y)); textureDirty = true;
            }
        issues.Clear();
    }
    /// <summary>
    /// Bresenham line between two cells, so a fast drag leaves no gaps. From (0, 0) to (3, 1) it
    /// paints (0, 0), (1, 0), (2, 1) and (3, 1).
    /// </summary>
    void PaintLine(Vector2Int a, Vector2Int b, bool erase)
    {
        int x = a.x, y = a.y, dx = Math.Abs(b.x - a.x), dy = -Math.Abs(b.y - a.y), sx = a.x < b.x ? 1 : -1, sy = a.y < b.y ? 1 : -1, error = dx + dy;
        while (true)
        {
            PaintAt(new Vector2Int(x, y), erase); if (x == b.x && y == b.y) break;
            int twice = error * 2;
            if (twice >= dy) { error += dy; x += sx; }
            if (twice <= dx) { error += dx; y += sy; }
        }
    }
    /// <summary>
    /// Canvas input in priority order: module placement, Ctrl+Z/Y/S shortcuts, authoring tools,
    /// stroke end, zoom, pan, then painting or marker dragging with the left or right button.
    /// </summary>
    void HandleCanvasInput()
    {
        var e = Event.current;
        if (HandleModuleCanvasInput(e)) return;
        if (e.type == EventType.KeyDown && e.control)
        {
            if (e.keyCode == KeyCode.Z && history.CanUndo) { history.Undo(); RebuildOverview(); e.Use(); }
            else if (e.keyCode == KeyCode.Y && history.CanRedo) { history.Redo(); RebuildOverview(); e.Use(); }
            else if (e.keyCode == KeyCode.S && !document.Original) { SaveDocument(); e.Use(); }
        }
        if (HandleAuthoringInput(e)) return;
        // A left or right release anywhere ends the current stroke or marker drag.
        if (e.type == EventType.MouseUp && (e.button == 0 || e.button == 1)) { FinishInput(); return; }
        if (!canvas.Contains(e.mousePosition)) return;
        if (e.type == EventType.ScrollWheel)
        {
            // Each wheel step scales zoom by 1.15 (from 8 to 9.2 for delta -1), clamped to 1–40.
            // The view centre is then shifted so the world point under the pointer stays put.
            var before = PointerWorld(e.mousePosition); zoom = Mathf.Clamp(zoom * Mathf.Pow(1.15f, -e.delta.y), 1, 40);
            var after = PointerWorld(e.mousePosition); viewCenter += before - after; e.Use(); return;
        }
        // A middle-button drag pans the view by the mouse movement divided by zoom, with y
        // inverted because world y points up.
        if (e.type == EventType.MouseDrag && e.button == 2) { viewCenter += new Vector2(-e.delta.x, e.delta.y) / zoom; e.Use(); return; }
        if (e.type != EventType.MouseDown && e.type != EventType.MouseDrag || e.button > 1) return;
        if (document.Original) { status = Text("Оригинал защищён. Сначала создайте копию.", "Original is protected. Create a copy first."); e.Use(); return; }
        var world = PointerWorld(e.mousePosition); var cell = new Vector2Int(Mathf.FloorToInt(world.x), Mathf.FloorToInt(world.y));
        // Presses outside the map bounds are ignored and left unconsumed.
        if (cell.x < 0 || cell.y < 0 || cell.x >= document.Layout.Width || cell.y >= document.Layout.Height) return;
        if (markerTool && e.button == 0)
        {
            if (e.type == EventType.MouseDown)
            {
                // Picks the marker nearest the pointer within 18 screen pixels, or none. The
                // status then shows the marker's id or a hint.
                FinishInput(); float best = 18;
                foreach (var m in MapEditorDocuments.Markers(document))
                {
                    float d = Vector2.Distance(m.Position, world) * zoom; if (d < best) { best = d; markerDrag = m; markerDragBefore = m.Position; }
                }
                status = markerDrag == null ? Text("Выберите маркер, затем перетащите его.", "Select a marker and drag it.") : markerDrag.Id;
            }
            if (markerDrag != null && e.type == EventType.MouseDrag)
                MapEditorDocuments.SetMarker(document, markerDrag.Kind, markerDrag.Index, new Vector2(cell.x + .5f, cell.y + .9f));
        }
        else
        {
            // The right button always erases, and the left button erases only while the eraser is
            // on.
            bool erase = e.button == 1 || eraseTool;
            // A press starts a new history stroke, so one drag is undone as a whole. Later drags
            // continue the line from the previous cell.
            if (e.type == EventType.MouseDown) { FinishInput(); history.BeginStroke(); previousCell = cell; }
            PaintLine(previousCell ?? cell, cell, erase); previousCell = cell;
        }
        e.Use();
    }
    /// <summary>
    /// Clicking an issue that has a position centres the view on it and raises zoom to at least 15,
    /// which switches the canvas to tile drawing.
    /// </summary>
    void DrawIssues(float y)
    {
        issueScroll = GUI.BeginScrollView(new Rect(226, y, GuiWidth - 240, 97), issueScroll, new Rect(0, 0, GuiWidth - 260, issues.Count * 33));
        for (int i = 0; i < issues.Count; i++)
        {
            var issue = issues[i]; var old = GUI.color; GUI.color = issue.Error ? new Color(1, .65f, .6f) : new Color(1, .88f, .55f);
            string row = (issue.Error ? Text("Ошибка: ", "Error: ") : Text("Предупреждение: ", "Warning: ")) + Text(issue.MessageRu, issue.MessageEn);
            if (GUI.Button(new Rect(0, i * 33, GuiWidth - 264, 31), row, button) && issue.HasPosition) { viewCenter = issue.Position; zoom = Math.Max(zoom, 15); }
            GUI.color = old;
        }
        GUI.EndScrollView();
    }
    void DrawUnsavedDialog()
    {
        var box = new Rect((GuiWidth - 450) * .5f, (GuiHeight - 170) * .5f, 450, 170);
        GUI.Box(box, GUIContent.none);
        GUI.Label(new Rect(box.x + 20, box.y + 17, 410, 65), Text("Есть несохранённые правки. Сохранить копию перед переходом?", "There are unsaved edits. Save this copy before leaving?"), label);
        // Save continues only when the save succeeds. Discard runs the deferred action without
        // saving, and Stay drops it. The field is cleared before the action runs, so the action
        // starts with no switch pending.
        if (GUI.Button(new Rect(box.x + 17, box.y + 110, 127, 36), Text("Сохранить", "Save"), button) && SaveDocument()) { var next = pendingSwitch; pendingSwitch = null; next(); }
        if (GUI.Button(new Rect(box.x + 159, box.y + 110, 127, 36), Text("Не сохранять", "Discard"), button)) { var next = pendingSwitch; pendingSwitch = null; next(); }
        if (GUI.Button(new Rect(box.x + 301, box.y + 110, 127, 36), Text("Остаться", "Stay"), button)) pendingSwitch = null;
    }

    /// <summary>
    /// Every BlockMaterial except Empty that BlockMaterials recognises. It is recomputed on each
    /// access.
    /// </summary>
    public static BlockMaterial[] AvailableMaterials => Enum.GetValues(typeof(BlockMaterial)).Cast<BlockMaterial>()
        .Where(m => m != BlockMaterial.Empty && BlockMaterials.IsKnown(m)).ToArray();
    /// <summary>
    /// Workspace header with icon buttons. The actions array, the tips and icon kinds 0–7 share the
    /// same index, so they must stay in step. Save (index 2) needs a copy with storage ready, and
    /// Undo and Redo (3 and 4) need history entries. The second row holds six material buttons, the
    /// material catalogue button, the tool icons, the building catalogue button and six toggle
    /// icons.
    /// </summary>
    void DrawWorkspaceToolbar()
    {
        float x = 14, w = GuiWidth - 28;
        GUI.Label(new Rect(x, 42, w, 20), document.SourceMapId + " · " + document.Layout.Width + "×" + document.Layout.Height + " · " + (document.Original ? Text("Оригинал: только просмотр", "Original: read only") : Text("Копия · ревизия ", "Copy · revision ") + document.Revision) + (history.Dirty ? " *" : ""), small);
        bool old = GUI.enabled; GUI.enabled = old && !document.Original;
        GUI.SetNextControlName("MapEditorName"); string name = GUI.TextField(new Rect(x, 66, Mathf.Max(100, w - 328), 29), document.Name ?? "", 100); if (name != document.Name) history.Rename(name);
        GUI.enabled = old;
        var actions = new Action[] { OpenMapChooser, MakeCopy, () => SaveDocument(), () => { history.Undo(); RebuildOverview(); issues.Clear(); }, () => { history.Redo(); RebuildOverview(); issues.Clear(); }, Fit, () => { FinishInput(); issues = MapEditorValidation.Validate(document, true); showIssues = true; status = Text("Ошибок: ", "Errors: ") + issues.Count(i => i.Error); }, () => RequestTest() };
        string[] tips = { Text("Выбрать карту / копию", "Choose a map / custom copy"), Text("Создать независимую копию", "Create independent map copy"), Text("Сохранить копию · Ctrl+S", "Save map copy · Ctrl+S"), Text("Отменить · Ctrl+Z", "Undo · Ctrl+Z"), Text("Повторить · Ctrl+Y", "Redo · Ctrl+Y"), Text("Показать всю карту", "Fit whole map"), Text("Проверить карту", "Validate map"), Text("Играть на карте; тест не сохраняет прогресс", "Play this map; test progression is not saved") };
        for (int i = 0; i < actions.Length; i++)
        {
            int icon = i; var action = actions[i]; GUI.enabled = old && (i != 2 || !document.Original && !storagePending) && (i != 3 || history.CanUndo) && (i != 4 || history.CanRedo);
            if (WorkspaceButton(new Rect(GuiWidth - 318 + i * 38, 64, 34, 34), tips[i], r => GUI.DrawTexture(r, WorkspaceIcon(icon), ScaleMode.ScaleToFit), false)) action();
        }
        GUI.enabled = old;
        // Material cell size is (GuiWidth - 205) / 13, clamped to 24–40 px. At 1280 px this gives
        // 40 and a pitch of 42.
        float brushX = x, cell = Mathf.Clamp((GuiWidth - 205) / 13f, 24, 40), pitch = cell + 2;
        for (int i = 0; i < 6; i++)
        {
            var m = (BlockMaterial)(i + 1); string tip = Text("Материал: ", "Material: ") + m + " · " + (m == BlockMaterial.Bedrock ? Text("неразрушаемый", "indestructible") : "HP " + BlockMaterials.Health(m));
            if (WorkspaceButton(new Rect(brushX + i * pitch, 105, cell, 40), tip, r => DrawNativeSprite(WorldVisuals.Tile(m, 0, false, 0, 0), r), material == m && !eraseTool && authorTool == AuthorTool.Brush && moduleGhost == null))
            { FinishInput(); moduleGhost = null; material = m; eraseTool = false; markerTool = false; authorTool = AuthorTool.Brush; palette = 0; }
        }
        if (WorkspaceButton(new Rect(brushX + 6 * pitch, 105, cell, 40), Text("Все материалы: каталог значков", "All materials: icon catalogue"), r => DrawNativeSprite(WorldVisuals.Tile(material, 0, false, 0, 0), r), materialCatalogueOpen))
        { FinishInput(); moduleGhost = null; moduleCatalogueOpen = false; materialCatalogueOpen = true; }
        DrawWorkspaceToolIcons(new Rect(brushX + 7 * pitch + 4, 105, 5 * pitch, 40));
        if (WorkspaceButton(new Rect(brushX + 12 * pitch + 8, 105, cell, 40), Text("Постройки: каталог и сохранение выделения", "Buildings: catalogue and save selection"), r => DrawNativeSprite(WorldVisuals.Tile(BlockMaterial.Wood, 0, false, 0, 0), r), moduleCatalogueOpen))
        { FinishInput(); moduleGhost = null; moduleCatalogueOpen = !moduleCatalogueOpen; if (moduleCatalogueOpen) RefreshModules(); }
        float toggleX = GuiWidth - 181;
        string[] toggleTips = { Text("Перемещать маркеры целей", "Move objective markers"), Text("Блоки требуют опору", "Cells require support"), Text("Размер кисти: ", "Brush size: ") + brushSize, Text("Показывать маркеры", "Show markers"), Text("Показывать объекты", "Show objects"), Text("Свойства инструмента", "Tool properties") };
        // These flags mark toggles as selected. The brush size toggle is never shown as selected,
        // because it cycles a value.
        bool[] toggles = { markerTool, support, false, showMarkers, showObjects, toolsVisible };
        for (int i = 0; i < 6; i++)
        {
            int icon = 30 + i;
            // The toggle buttons are laid out in two rows of three and draw icon kinds 30–35.
            if (WorkspaceButton(new Rect(toggleX + i % 3 * 57, 104 + i / 3 * 22, 52, 21), toggleTips[i], r => GUI.DrawTexture(r, WorkspaceIcon(icon), ScaleMode.ScaleToFit), toggles[i]))
            { if (i == 0) markerTool = !markerTool; if (i == 1) support = !support; if (i == 2) brushSize = brushSize == 1 ? 3 : brushSize == 3 ? 5 : 1; if (i == 3) showMarkers = !showMarkers; if (i == 4) showObjects = !showObjects; if (i == 5) toolsVisible = !toolsVisible; }
        }
    }
    /// <summary>
    /// Full-screen grid of originals or stored copies. Its buttons are counted into
    /// workspaceButtons, so the gamepad can move between and confirm them. Opening goes through
    /// Switch, and load failures are shown in the status.
    /// </summary>
    void DrawMapChooserScreen()
    {
        GUI.Box(new Rect(0, 0, GuiWidth, GuiHeight), GUIContent.none);
        GUI.Label(new Rect(24, 12, GuiWidth - 200, 35), Text("ВЫБОР КАРТЫ ДЛЯ РЕДАКТОРА", "CHOOSE MAP TO EDIT"), title);
        if (GUI.Button(new Rect(GuiWidth - 135, 13, 111, 29), Text("В меню", "Main menu"), button)) CloseEditor();
        customList = GUI.Toolbar(new Rect(24, 59, GuiWidth - 48, 34), customList ? 1 : 0, new[] { Text("69 исходных карт · только чтение", "69 originals · read-only"), Text("Мои сохранённые копии", "My saved copies") }, button) == 1;
        if (storagePending && store.IsReady) RefreshSaved();
        int count = customList ? savedMaps.Count : CampaignCatalog.PlayableLevelIds.Count;
        // Columns are at least 280 px. At GuiWidth 1280, 1232 / 280 gives 4 columns, each (1280 -
        // 68) / 4 = 303 px wide.
        int columns = Mathf.Max(1, Mathf.FloorToInt((GuiWidth - 48) / 280f)); float width = (GuiWidth - 68) / columns;
        chooserScroll = GUI.BeginScrollView(new Rect(24, 106, GuiWidth - 48, GuiHeight - 169), chooserScroll, new Rect(0, 0, GuiWidth - 70, Mathf.CeilToInt((float)count / columns) * 76));
        for (int i = 0; i < count; i++)
        {
            string id = customList ? savedMaps[i].MapId : CampaignCatalog.PlayableLevelIds[i]; string source = customList ? savedMaps[i].SourceMapId : id;
            string title = customList ? savedMaps[i].Name : CampaignCatalog.GetLevel(id).Title;
            var rect = new Rect(i % columns * width, i / columns * 76, width - 8, 68); int index = workspaceButtons++;
            bool focused = workspacePadFocus && workspaceFocus == index;
            bool clicked = GUI.Button(rect, source + "\n" + title, button);
            if (focused) { workspaceFocusTip = title; DrawBorder(rect.position, rect.width, rect.height, Color.yellow); }
            if (clicked || (GUI.enabled && focused && workspaceConfirm)) try { if (customList) { if (store.TryLoad(id, out var loaded)) OpenWorkspaceDocument(loaded); else status = store.LastError; } else OpenWorkspaceDocument(MapEditorDocuments.OpenOriginal(id)); } catch (Exception error) { status = error.Message; }
        }
        GUI.EndScrollView();
        if (customList && count == 0) GUI.Label(new Rect(32, 113, GuiWidth - 64, 60), storagePending ? Text("Перенос копий…", "Recovering saved copies…") : Text("Откройте исходную карту и создайте копию для редактирования.", "Open an original map and create a copy before editing."), label);
        if (customList && GUI.Button(new Rect(24, GuiHeight - 50, 190, 30), Text("Повторить перенос копий", "Retry custom map migration"), button)) { store.RetryLegacyMigration(); RefreshSaved(); }
        GUI.Label(new Rect(226, GuiHeight - 50, GuiWidth - 250, 38), WorkspaceTooltip ?? status ?? Text("Геймпад: LB/RB или D-pad — выбор, A — открыть. Оригиналы защищены.", "Gamepad: LB/RB or D-pad selects, A opens. Originals are read-only."), small);
        if (pendingSwitch != null) DrawUnsavedDialog();
    }

    /// <summary>
    /// Generates a 16 × 16 icon for the given kind and caches it. P ignores pixels outside the
    /// grid, and Line steps a fixed direction. Kinds with no case of their own get a framed square
    /// with a diagonal, or with a cross for kind 1.
    /// </summary>
    Texture2D WorkspaceIcon(int kind)
    {
        if (workspaceIcons.TryGetValue(kind, out var cached)) return cached;
        var texture = new Texture2D(16, 16, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
        var pixels = new Color32[256];
        void P(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < 16 && y < 16) pixels[y * 16 + x] = c; }
        void Line(int x, int y, int dx, int dy, int length, Color c) { for (int i = 0; i < length; i++) P(x + i * dx, y + i * dy, c); }
        var accent = new Color(.4f, .84f, .62f); var warn = new Color(.9f, .92f, .85f);
        if (kind == 7) for (int row = 4; row < 12; row++) for (int x = 4 + (row - 4) / 2; x <= 11 - (row - 4) / 2; x++) P(row, x, accent);
        else if (kind == 2) { for (int x = 3; x < 13; x++) for (int y = 3; y < 13; y++) P(x, y, accent); for (int x = 5; x < 11; x++) for (int y = 9; y < 13; y++) P(x, y, warn); for (int x = 5; x < 11; x++) for (int y = 3; y < 7; y++) P(x, y, new Color(.2f, .3f, .4f)); }
        else if (kind == 3 || kind == 4) { int sign = kind == 3 ? -1 : 1, at = kind == 3 ? 4 : 11; Line(at, 8, -sign, 0, 8, warn); Line(at, 8, -sign, 1, 4, accent); Line(at, 8, -sign, -1, 4, accent); }
        else if (kind == 20) { Line(3, 3, 1, 1, 9, accent); Line(3, 4, 1, 1, 9, warn); Line(10, 12, 1, 0, 4, warn); }
        else if (kind == 21) { for (int i = 2; i < 14; i += 2) { P(i, 2, warn); P(i, 13, warn); P(2, i, warn); P(13, i, warn); } }
        else if (kind == 24) { for (int x = 2; x < 14; x++) for (int y = 2; y < 14; y++) { int d = (x - 7) * (x - 7) + (y - 7) * (y - 7); if (d > 20 && d < 40) P(x, y, new Color(.6f, .35f, 1)); } }
        else if (kind == 25) { Line(2, 2, 1, 0, 12, warn); Line(2, 13, 1, 0, 12, warn); Line(2, 2, 0, 1, 12, warn); Line(13, 2, 0, 1, 12, warn); Line(4, 4, 1, 1, 8, accent); }
        else if (kind == 0) { for (int x = 2; x < 14; x++) for (int y = 2; y < 14; y++) if ((x + y) % 4 != 0) P(x, y, new Color(.3f, .6f, .8f)); Line(3, 5, 1, 1, 7, accent); }
        else if (kind == 6) { Line(3, 7, 1, -1, 4, accent); Line(6, 4, 1, 1, 7, accent); }
        else if (kind == 30 || kind == 33) { Line(7, 2, 0, 1, 12, warn); for (int x = 8; x < 13; x++) for (int y = 9; y < 13; y++) P(x, y, accent); }
        else if (kind == 31) { Line(2, 3, 1, 0, 12, warn); Line(4, 4, 0, 1, 7, accent); Line(11, 4, 0, 1, 7, accent); Line(2, 12, 1, 0, 12, warn); }
        else if (kind == 32) { for (int x = 4; x < 12; x++) for (int y = 4; y < 12; y++) P(x, y, accent); }
        else if (kind == 34) { for (int x = 2; x < 14; x++) for (int y = 5; y < 11; y++) if ((x - 7) * (x - 7) + (y - 8) * (y - 8) < 30) P(x, y, warn); for (int x = 6; x < 10; x++) for (int y = 6; y < 10; y++) P(x, y, accent); }
        else if (kind == 35) { for (int x = 3; x < 14; x += 4) { Line(2, x, 1, 0, 12, warn); for (int y = x % 5 + 3; y < x % 5 + 6; y++) for (int x2 = x - 1; x2 < x + 2; x2++) P(y, x2, accent); } }
        else { Line(3, 3, 1, 0, 10, warn); Line(3, 12, 1, 0, 10, warn); Line(3, 3, 0, 1, 10, warn); Line(12, 3, 0, 1, 10, warn); if (kind == 1) { Line(7, 5, 0, 1, 6, accent); Line(5, 8, 1, 0, 6, accent); } else Line(4, 4, 1, 1, 8, accent); }
        // The icon is cached under its kind, so each one is generated once until
        // ReleaseWorkspaceIcons runs.
        texture.SetPixels32(pixels); texture.Apply(false); workspaceIcons[kind] = texture; return texture;
    }
    /// <summary>
    /// Destroys the generated icons and clears the cache, so later calls rebuild them.
    /// </summary>
    void ReleaseWorkspaceIcons() { foreach (var t in workspaceIcons.Values) if (t) Destroy(t); workspaceIcons.Clear(); }
}
