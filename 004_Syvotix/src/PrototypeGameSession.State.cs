/*
 * Holds the state shared by the session's partial files, along with small helpers that the menus,
 * HUD and gameplay code call. Run is the centre of most of it: PlayerCount and Difficulty come
 * from Run, and the bot-spectator properties build on Run and each slot's companion status.
 * Player-facing strings go through Text, which picks Russian or English on every call, so a
 * language switch shows up on the next frame. Helpers that need audio or a layout do nothing until
 * EnsureInitialized or a loaded level supplies them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// Set once by EnsureInitialized; Update does nothing until the world, cameras and audio
        /// exist.
        /// </summary>
        private bool initialized;
        public BlockWorld World { get; private set; }
        public LevelLayout Layout { get; private set; }
        public MvpRunState Run { get; private set; }
        public bool Playing { get; private set; }
        /// <summary>
        /// The party size is the run's; with no run loaded nobody plays.
        /// </summary>
        public int PlayerCount => Run?.PlayerCount ?? 0;
        /// <summary>
        /// Before a run exists, this reports the difficulty picked in the menu; once Run is set,
        /// the run's own difficulty wins.
        /// </summary>
        public MvpDifficulty Difficulty => Run?.Difficulty ?? selectedDifficulty;
        private MvpLifeMode selectedMode = MvpLifeMode.Campaign;
        private Vector2 spawn;
        private bool won, bossDead, portalClosed;
        public int Rescued { get; private set; }
        public int Kills { get; private set; }
        private AlphaStoryRuntime story;
        public AlphaStoryRuntime Story => story;
        private AlphaStoryEpisode preparedStory;
        private AlphaBossSnapshot savedAlphaBoss;
        /// <summary>
        /// This is non-null while the deployment map view is open. LateUpdate and
        /// BotSpectatorActive stand aside while it exists, and OnDestroy disposes it.
        /// </summary>
        private HelicopterMapView deployment;
        /// <summary>
        /// Hero ids unlocked on this machine; runs draw their roster from it.
        /// </summary>
        private HashSet<string> profile = new(StringComparer.Ordinal);
        private MvpAudio audio;
        private Camera gameCamera;
        private MvpPixelCamera pixelCamera;
        private Vector3 cameraCenter;
        private float cameraShake;
        private WorldParallax worldBackdrop;
        private WorldPixelLighting surfaceLighting;
        private GameObject environmentProps;
        private MvpResourceState missionResources;
        private bool resourceDirty;
        private Syvotix.Online.TrustedRoomConfigurationV2 extendedRoomConfiguration;
        private MvpGameplayRules gameplayRules;
        /// <summary>
        /// This alias reads through GameplayRules, so it gets the same lazy load.
        /// </summary>
        private MvpGameplayRules gameRules => GameplayRules;
        /// <summary>
        /// The rules load on first read if the field is still null, so code that runs before
        /// EnsureInitialized still gets rules; EnsureInitialized itself assigns the loaded rules
        /// directly.
        /// </summary>
        public MvpGameplayRules GameplayRules => gameplayRules ??= MvpGameplayRules.Load();
        private float nextFriendlyCollisionUpdate;

        // Menus. menuButton counts the buttons drawn in this OnGUI pass, menuFocus is the one the
        // keyboard or gamepad points at, and navigationCount bounds the focus on the next frame.
        private ShellScreen shellScreen = ShellScreen.Main;
        private ShellScreen shellSlotReturn = ShellScreen.NewCampaign;
        private int menuFocus, menuButton, navigationCount;
        private bool menuSubmit;
        private bool confirmMenu, controlsMenu, upgradeMenu, squadMenu, settingsOpenedFromPause;
        private bool waitingGamepadBinding;
        private Vector2 mainMenuScroll, gameplayMenuScroll;
        private float messageUntil;
        private bool campaignShellLobbyReturn;
        private Dictionary<int, int> lobbyPreviousDevices = new();
        private int lobbyPreviousSlot;
        private MvpDifficulty campaignLobbyPreviousDifficulty;
        private MvpLifeMode campaignLobbyPreviousMode;
        private MvpRunState campaignLobbyRun;
        private TestHeroSelection testHeroPicker;
        private MvpDifficultyProfile effectiveProfile;
        private MvpDifficulty effectiveDifficulty;

        // Mission state.
        private float extractionAt;
        public bool DefeatPresentationActive { get; private set; }
        private float defeatMenuAt;
        private const float DefeatPresentationSeconds = 2.5f;
        private const float RegionalExitDwell = 1.5f;
        /// <summary>
        /// This is built on every read, so it always follows the current language.
        /// </summary>
        private string RegionalExitMessage => Text("ВЫХОД — ДЕРЖИТЕСЬ В ЗОНЕ ЭВАКУАЦИИ", "EXIT — HOLD THE EXTRACTION ZONE");
        private int AlphaEnemiesSpawned, AlphaNpcsSpawned;
        private bool heroMissionRestoreBlocked, heroMissionRestored;
        private string HeroMissionSaveError => Text("Не удалось сохранить состояние миссии героев.", "Could not save the heroes' mission state.");
        private WorldSnapshot checkpoint;
        private bool waitingForTeam;
        private LocalSupplyDrops activeSupplyDrops;
        private float nextSupplyDropAt;
        private bool armorBudgetReady;
        private bool partySplitScreen;
        /// <summary>
        /// EnsureInitialized sets this as the camera's orthographicSize, which Unity measures as
        /// half the view's height.
        /// </summary>
        private const float InitialCameraHalfHeight = 7.98046875f;

        // Endless castle.
        private EndlessCastleWorldController castleWorld;
        private MvpRunState campaignBeforeCastle;
        private CastleProgression castleProgression;
        private bool castleRandomHeroes;
        private int castleCompanions, castleSeed;
        private string castleRunId;
        private long castleCoinsThisRun, pendingCastleFloor;
        private float nextCastleSaveRetry;

        // Campaign falls.
        private MvpCampaignFallState campaignFall;
        private GameObject campaignFallCue;
        private Transform campaignFallTimer, campaignFallFootprint;
        private double campaignFallWarningClock, campaignFallWarningRemaining;
        private bool campaignFallClockSuspended;

        // Bot spectator: a party of AI companions only, watched through its cameras.
        private int botSpectatorSlot;
        private bool botSpectatorSplitScreen;
        /// <summary>
        /// The PlayerCount &gt; 0 guard matters because All over an empty range is true, which
        /// would make a party with no players look bot-only.
        /// </summary>
        private bool BotOnlyTestParty => Run != null && PlayerCount > 0 && Enumerable.Range(0, PlayerCount).All(IsCompanion);
        /// <summary>
        /// These are the same conditions under which LateUpdate returns before touching the
        /// cameras, apart from the map editor.
        /// </summary>
        private bool BotSpectatorActive => BotOnlyTestParty && !menu && !IsPlayerLobby && deployment == null;
        private bool BotSpectatorUsesSplitScreen => BotSpectatorActive && botSpectatorSplitScreen;
        private void SelectBotSpectator(int slot)
        {
            // Out-of-range or inactive slots are ignored, and the current choice stays as it was.
            if (slot < 0 || slot >= PlayerCount || !IsTeamSlotActive(slot)) return;
            // Picking a single slot leaves split-screen mode.
            botSpectatorSlot = slot; botSpectatorSplitScreen = false;
        }
        /// <summary>
        /// The split-screen flag stays set until SelectBotSpectator picks a single slot.
        /// </summary>
        private void SelectBotSpectatorSplitScreen() => botSpectatorSplitScreen = true;
        /// <summary>
        /// In split screen, any active slot listed in viewportSlots has a viewport; otherwise only
        /// the followed slot does. For example, with slots 0 to 2 active, botSpectatorSlot 1 and no
        /// split screen, only slot 1 returns true.
        /// </summary>
        private bool HasParticipantViewport(int slot) => IsTeamSlotActive(slot) && (BotSpectatorUsesSplitScreen ? viewportSlots.Contains(slot) : slot == botSpectatorSlot);

        // Server result boundary: only a dedicated room holds results; a client never does.
        private Task serverResultDelivery;
        private bool serverResultHeld, serverResultParked, serverResultApplying, serverCompletionApplied;
        private object serverCompletionCapture;
        private bool onlineArena;
        private bool onlineRosterInitialized;
        private bool conquestRuntimeBlocked;
        private string checkpointCatalogSha060, checkpointSourceSha060, checkpointRunId060;

        /// <summary>
        /// The player-facing text in the current language.
        /// </summary>
        public string Text(string russian, string english) => Russian ? russian : english;

        /// <summary>
        /// Shows a short message at the top of the screen for three seconds of unscaled time.
        /// </summary>
        public void Notify(string text)
        {
            // A null text becomes empty, so the drawing code never receives null.
            message = text ?? "";
            // This uses unscaled time because menus hold Time.timeScale at zero, and scaled time
            // would keep the message up forever.
            messageUntil = Time.unscaledTime + 3f;
        }

        public void PlaySfx(string id)
        {
            // Before EnsureInitialized creates the audio, or after it is destroyed, the Unity
            // object test is false and nothing plays.
            if (audio) audio.Play(id);
        }

        public void PlayStoryAction(string actionKind)
        {
            // The region comes from the current layout's level, so nothing plays without one. If
            // the catalog has no such level, the region id passes on as null.
            if (!audio || Layout == null) return;
            var level = CampaignCatalog.GetLevel(Layout.LevelId);
            audio.PlayStoryAction(level?.RegionId, actionKind);
        }

        /// <summary>
        /// Gameplay time runs only while playing; menus and lobbies hold it at zero.
        /// </summary>
        private void SetGameplayTimeScale(float scale) => Time.timeScale = Mathf.Max(0f, scale);

        public void SetRussian(bool russian)
        {
            // Text reads this flag on every call.
            Russian = russian;
            // This is the key EnsureInitialized reads, where a missing value defaults to "ru".
            PlayerPrefs.SetString("ui.language", russian ? "ru" : "en");
            // Saving at once writes the choice to disk here rather than leaving it to Unity's
            // later save.
            PlayerPrefs.Save();
            SyvotixSettingsSnapshot.NotifyLocalCommit();
        }

        /// <summary>
        /// Players are numbered from 1 on screen.
        /// </summary>
        public int PartyPlayerNumber(int slot) => slot + 1;

        private static PrototypeHero HeroFromId(string id)
        {
            // The hero is the catalog index cast to the enum, so enum values follow the order of
            // HeroCatalog.Prototype. An unknown or null id falls back to Mario.
            for (int i = 0; i < HeroCatalog.Prototype.Length; i++)
                if (HeroCatalog.Prototype[i].Id == id) return (PrototypeHero)i;
            return PrototypeHero.Mario;
        }

        /// <summary>
        /// The name comes from the hero's catalog id, then that fighter card's name in the current
        /// language.
        /// </summary>
        private string HeroName(PrototypeHero hero) => FighterCardCatalog.Get(HeroCatalog.Get(hero).Id).Name(Russian);

        /// <summary>
        /// Any bus not listed shows its enum name untranslated.
        /// </summary>
        private string AudioBusName(MvpAudioBus bus) => bus switch
        {
            MvpAudioBus.Master => Text("Общая громкость", "Master"),
            MvpAudioBus.Music => Text("Музыка", "Music"),
            MvpAudioBus.Sfx => Text("Эффекты", "Effects"),
            MvpAudioBus.Voice => Text("Голоса", "Voices"),
            MvpAudioBus.Announcer => Text("Комментатор", "Announcer"),
            _ => bus.ToString()
        };

        /// <summary>
        /// Any action not listed shows its enum name untranslated.
        /// </summary>
        private string ControlActionName(MvpInputAction action) => action switch
        {
            MvpInputAction.Left => Text("Влево", "Left"),
            MvpInputAction.Right => Text("Вправо", "Right"),
            MvpInputAction.Jump => Text("Прыжок", "Jump"),
            MvpInputAction.Fire => Text("Огонь", "Fire"),
            MvpInputAction.Super => Text("Супер", "Super"),
            MvpInputAction.Melee => Text("Удар", "Melee"),
            MvpInputAction.Interact => Text("Действие", "Interact"),
            MvpInputAction.Pause => Text("Пауза", "Pause"),
            MvpInputAction.SecondaryFire => Text("Второе оружие", "Secondary fire"),
            MvpInputAction.Drop => Text("Бросить", "Drop"),
            MvpInputAction.AimUp => Text("Прицел вверх", "Aim up"),
            MvpInputAction.Build => Text("Строить", "Build"),
            _ => action.ToString()
        };

        private string HudBinding(int slot, MvpInputAction action)
        {
            // A slot with its own gamepad shows the gamepad binding label.
            var pad = MvpInput.GamepadForSlot(slot);
            if (pad != null) return MvpGamepadBindings.Label(MvpGamepadBindings.Binding(action));
            // Otherwise the keyboard editing role is switched to this slot's personal device just
            // long enough to read the label. The finally block restores the previous role even if
            // the lookup throws, so the controls menu keeps editing the device it had.
            var role = MvpKeyboardBindings.EditingRole;
            SetPersonalEditingDevice(slot);
            try { return MvpKeyboardBindings.BindingLabel(action); } finally { MvpKeyboardBindings.EditingRole = role; }
        }

        /// <summary>
        /// The gamepad whose profile the shared controls menu edits: the first menu gamepad.
        /// </summary>
        private Gamepad EditingGamepad => Gamepad.all.FirstOrDefault(MvpInput.IsMenuGamepad);

        /// <summary>
        /// The actor a slot plays: its hero, or in conquest its invader.
        /// </summary>
        public PrototypeActor CampaignParticipantActor(int slot)
        {
            // A conquest seat plays only its invader: a fallen or departed one is no actor.
            if (IsConquestActive) return slot >= 0 && slot < conquestParticipants.Length && conquestParticipants[slot] && conquestParticipants[slot].gameObject.activeSelf ? conquestParticipants[slot] : null;
            // In a local match, a null or destroyed entry falls through to the hero search below.
            if (IsLocalMatchActive && slot >= 0 && slot < localActors.Length && localActors[slot]) return localActors[slot];
            // Only heroes under this session's transform count, so a hero from another hierarchy
            // with the same PlayerIndex is skipped. The result is null when none matches.
            return PrototypeActor.All.OfType<PrototypeHeroController>().FirstOrDefault(h => h && h.PlayerIndex == slot && h.transform.IsChildOf(transform));
        }
        private PrototypeActor NavigationActor(int slot) => CampaignParticipantActor(slot);
        /// <summary>
        /// This is true when an active slot is played by a person; in a bot-only test party, any
        /// active slot counts.
        /// </summary>
        private bool HasCampaignControllers => Run != null && Enumerable.Range(0, PlayerCount).Any(i => IsTeamSlotActive(i) && (!IsCompanion(i) || BotOnlyTestParty));
        /// <summary>
        /// Only a hero controller in an active, non-negative slot keeps its inventory between
        /// missions; any other actor does not.
        /// </summary>
        private bool HasPersistentPlayerInventory(PrototypeActor actor) => actor is PrototypeHeroController hero && hero.PlayerIndex >= 0 && IsTeamSlotActive(hero.PlayerIndex);

        private void Fill(Rect rect, Color color)
        {
            // GUI.color is saved and restored so that later GUI draws in the same pass keep their
            // tint.
            Color previous = GUI.color;
            GUI.color = color;
            // Tinting the white texture with GUI.color gives a solid rectangle of that color.
            GUI.DrawTexture(rect, Texture2D.whiteTexture);
            GUI.color = previous;
        }
    }
}
