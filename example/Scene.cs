/*
 * Defines the example's project settings and its scene. ApplyProjectSettings registers display
 * resolutions, six quality levels and two locales with their strings. Build creates a Scene whose
 * BuildScene lays out, under one inactive root, the managers, camera, light, renderer listener, a
 * settings menu with seven tabs, the movement choice menu, the language list and the bug report
 * button. SceneKit helpers create the objects, and Set takes name-value pairs that name each
 * target's fields. Instance fields carry state between builders: BuildSettingsMenu sets m_window,
 * m_windowCanvas and m_settingsMenu before the tab builders read them, and m_iSubMenus counts the
 * tabs.
 */
using ELLEDEX.Audio;
using ELLEDEX.GameConstants;
using ELLEDEX.InputUtils;
using ELLEDEX.InputUtils.ControlMapper;
using ELLEDEX.SaveLoad;
using ELLEDEX.UI.Common;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Core.GameSettings;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using static ELLEDEX.Example.SceneKit;
using Actions = RewiredConsts.Actions;
using Category = RewiredConsts.Category;

namespace ELLEDEX.Example
{
    /// <summary>
    /// The project settings and the scene, built as Unity would load them: every object under an
    /// inactive root with its serialized fields set, then the root is activated.
    /// </summary>
    internal class Scene
    {
        // Slider value text modes of GameSettingSliderControl.
        const int c_iNormalizedMultiplied = 1, c_iAbsolute = 2, c_iAbsoluteMultiplied = 3;

        /// <summary>
        /// Locale order matters. Index i here pairs with index i of every string array below, and
        /// the first code, en, is passed as the selected locale.
        /// </summary>
        static readonly string[] s_arLocaleCodes = { "en", "de" };

        /// <summary>
        /// Each value holds one string per locale, in s_arLocaleCodes order. An array shorter than
        /// the locale list makes the loop in ApplyProjectSettings throw an index error.
        /// </summary>
        static readonly Dictionary<string, string[]> s_dictStrings = new Dictionary<string, string[]>
        {
            ["Tab.Video"] = new[] { "Video", "Video" },
            ["Tab.Graphics"] = new[] { "Graphics", "Grafik" },
            ["Tab.Audio"] = new[] { "Audio", "Audio" },
            ["Tab.Gameplay"] = new[] { "Gameplay", "Spiel" },
            ["Tab.Controller"] = new[] { "Controller", "Controller" },
            ["Tab.MouseKeyboard"] = new[] { "Mouse & Keyboard", "Maus & Tastatur" },
            ["Tab.Promotion"] = new[] { "Promotion Codes", "Aktionscodes" },
            ["On"] = new[] { "On", "An" },
            ["Off"] = new[] { "Off", "Aus" },
            ["Low"] = new[] { "Low", "Niedrig" },
            ["Medium"] = new[] { "Medium", "Mittel" },
            ["High"] = new[] { "High", "Hoch" },
            ["Unlimited"] = new[] { "Unlimited", "Unbegrenzt" },
            ["WindowMode.Fullscreen"] = new[] { "Fullscreen", "Vollbild" },
            ["WindowMode.Exclusive"] = new[] { "Exclusive Fullscreen", "Exklusiver Vollbildmodus" },
            ["WindowMode.Windowed"] = new[] { "Windowed", "Fenster" },
            ["Promo.Valid"] = new[] { "Unlocked: ", "Freigeschaltet: " },
            ["Promo.Invalid"] = new[] { "Invalid code", "Ungültiger Code" },
            ["Promo.AlreadyUnlocked"] = new[] { "Code already unlocked", "Code bereits eingelöst" },
            ["Promo.Keyboard"] = new[] { "Enter a promotion code", "Aktionscode eingeben" },
            ["Mapper.Title"] = new[] { "Controls - Player {0}", "Steuerung - Spieler {0}" },
            ["Mapper.EditPlayer"] = new[] { "Edit Player {0}", "Spieler {0} bearbeiten" },
            ["Mapper.AssignKeyboard"] = new[] { "Press a key or mouse button", "Taste oder Maustaste drücken" },
            ["Mapper.AssignJoystick"] = new[] { "Press a button", "Knopf drücken" },
            ["Info.VSync.Title"] = new[] { "V-Sync", "V-Sync" },
            ["Info.VSync.Description"] = new[] { "Waits for the display before showing a frame.", "Wartet vor jedem Bild auf den Bildschirm." },
            ["Button.Leave"] = new[] { "Back", "Zurück" },
            ["Button.Save"] = new[] { "Save", "Speichern" },
        };

        /// <summary>
        /// Public fields are the ones Program reads: the root for activation and lookups, and the
        /// rest for the state dump and the show settings command.
        /// </summary>
        public GameObject m_goRoot;
        /// <summary>
        /// A second root, not under m_goRoot and kept inactive, that holds the page toggles, the
        /// language toggle and the mapper rows. Activating the scene leaves it inactive, and
        /// FindObject never sees it.
        /// </summary>
        Transform m_prefabs;
        public UniversalAdditionalCameraData m_cameraData;
        public Light m_light;
        public ScriptableRendererFeature m_ssaoFeature;
        public AudioMixer m_mixer;
        public RectTransform m_rtHud;
        public GameSettingsMenu m_settingsMenu;

        /// <summary>
        /// Loaded once per Scene and shared by UIManager and the promotion menu.
        /// </summary>
        UIConstants m_uiConstants = Asset<UIConstants>("UIConstants");
        /// <summary>
        /// Set in BuildSettingsMenu. SubMenu parents every tab under it, so no tab can be built
        /// before it is set.
        /// </summary>
        Transform m_window;
        ToggleGroup m_tabs;
        Canvas m_windowCanvas;
        /// <summary>
        /// Counts SubMenu calls. Only the first call sees 0, so only the first tab built, Video,
        /// passes true to its toggle.
        /// </summary>
        int m_iSubMenus;

        /// <summary>
        /// Project settings: display modes, quality levels (shadow quality major, shadow resolution
        /// minor, each with its own URP asset) and the locales with their strings.
        /// </summary>
        public static void ApplyProjectSettings()
        {
            // 1920x1080 is listed twice. Index 1 selects it as the current resolution, in a
            // full-screen window.
            Resolution[] arResolutions = new[] { (1280, 720), (1920, 1080), (1920, 1080), (2560, 1080), (2560, 1440) }
                .Select(_size => new Resolution { width = _size.Item1, height = _size.Item2 }).ToArray();
            UnityHost.SetDisplay(arResolutions, arResolutions[1], FullScreenMode.FullScreenWindow);

            List<UnityHost.QualityLevel> liLevels = new List<UnityHost.QualityLevel>();
            // Level index is shadow index × 2 + resolution index: Low/Low 0, Low/High 1,
            // Medium/Low 2, Medium/High 3, High/Low 4, High/High 5.
            foreach (string strShadows in new[] { "Low", "Medium", "High" })
            {
                foreach (string strResolution in new[] { "Low", "High" })
                {
                    // Every level gets vSyncCount 1 and anisotropic filtering on.
                    // masterTextureLimit is 1 for the two Low-shadow levels and 0 otherwise. Each
                    // level points at the URP asset named after its pair, for example
                    // URP_Medium_High.
                    liLevels.Add(new UnityHost.QualityLevel
                    {
                        name = $"Shadows{strShadows}_Resolution{strResolution}",
                        vSyncCount = 1,
                        anisotropicFiltering = AnisotropicFiltering.Enable,
                        masterTextureLimit = strShadows == "Low" ? 1 : 0,
                        renderPipeline = Asset<UniversalRenderPipelineAsset>($"URP_{strShadows}_{strResolution}"),
                    });
                }
            }
            UnityHost.SetQualityLevels(liLevels.ToArray(), 3);

            Locale[] arLocales = s_arLocaleCodes.Select(Locale.CreateLocale).ToArray();
            // Locales are created in s_arLocaleCodes order, and the first one is passed as the
            // selected locale.
            LocalizationHost.SetLocales(arLocales, arLocales[0]);
            foreach (KeyValuePair<string, string[]> entry in s_dictStrings)
            {
                for (int i = 0; i < arLocales.Length; i++)
                {
                    // Each key gets one string per locale in the shared table. For example,
                    // Tab.Gameplay becomes Gameplay for en and Spiel for de.
                    LocalizationHost.SetString(arLocales[i], c_strTable, entry.Key, entry.Value[i]);
                }
            }
        }

        public static Scene Build()
        {
            // The constructor runs the field initializer that loads UIConstants. Callers activate
            // m_goRoot themselves after Build returns.
            Scene scene = new Scene();
            scene.BuildScene();
            return scene;
        }

        void BuildScene()
        {
            m_goRoot = new GameObject("Scene");
            // Deactivated before anything is attached, so Unity does not call Awake or OnEnable on
            // components added to objects already under it until Program activates the root. By
            // then every field set below is in place.
            m_goRoot.SetActive(false);
            m_prefabs = new GameObject("Prefabs").transform;
            m_prefabs.gameObject.SetActive(false);

            // Creates the mixer that MixerGroup and strState use, so this must run before
            // BuildSettingsMenu.
            BuildManagers();

            // The camera object is created at top level, so its camera data component is added
            // before it joins the inactive root; the listener is added after parenting. strState
            // prints this camera data's antialiasing mode and quality.
            m_cameraData = new GameObject("MainCamera").AddComponent<UniversalAdditionalCameraData>();
            m_cameraData.transform.SetParent(m_goRoot.transform);
            m_cameraData.gameObject.AddComponent<AntiAliasingQualityChangedListener>().Set(("m_cameraData", m_cameraData));

            // Created the same way as the camera. strState prints this light's shadows.
            m_light = new GameObject("DirectionalLight").AddComponent<Light>();
            m_light.transform.SetParent(m_goRoot.transform);
            m_light.type = LightType.Directional;
            m_light.gameObject.AddComponent<ShadowTypeChangedListener>().Set(("m_light", m_light));

            // The SSAO feature is an asset, not a scene object, so a separate Renderer object
            // carries its listener. strState prints whether the feature is active.
            m_ssaoFeature = Asset<ScriptableRendererFeature>("SSAO");
            GameObject goRenderer = new GameObject("Renderer");
            goRenderer.transform.SetParent(m_goRoot.transform);
            goRenderer.AddComponent<AmbientOcclusionQualityChangedListener>().Set(("m_ssaoRendererFeature", m_ssaoFeature));

            GameObject goCanvas = Ui("Canvas", m_goRoot.transform);
            goCanvas.AddComponent<Canvas>();

            // strState reports this rect's width next to the centre-HUD setting.
            m_rtHud = (RectTransform)Ui("HUD", goCanvas.transform, true).transform;
            m_rtHud.gameObject.AddComponent<UltraWideSizeFitter>().Set(("m_rectTransform", m_rtHud));

            BuildSettingsMenu(goCanvas.transform);
            BuildMovementChoiceMenu(goCanvas.transform);

            // The language toggle lives under the inactive templates root and is handed to
            // LanguageSelectionList along with its container.
            Toggle languageToggle = Toggle("LanguageToggle", m_prefabs);
            Text("Label", languageToggle.transform);
            Transform languages = Ui("Languages", goCanvas.transform).transform;
            languages.gameObject.AddComponent<LanguageSelectionList>().Set(("p_languageToggle", languageToggle), ("m_rtContainer", languages));

            IngameBugReportUI bugReport = Ui<IngameBugReportUI>("BugReport", goCanvas.transform);
            // Wired to SendBugReport by method name. Program's bugreport command clicks the button
            // by this name, so the two names must agree.
            Button<Button>("SendBugReportButton", bugReport.transform, null, (bugReport, nameof(IngameBugReportUI.SendBugReport)));
        }

        void BuildManagers()
        {
            // Only UIManager and UIAudio get fields here; the other manager components are added
            // bare.
            GameObject go = new GameObject("Managers");
            go.transform.SetParent(m_goRoot.transform);
            go.AddComponent<SaveLoadManager>();
            go.AddComponent<UIManager>().Set(("m_uiConstants", m_uiConstants));

            // The mixer is not a scene object. Its three parameter values are what strState reads
            // back, and MixerGroup ties the audio sliders' groups to it.
            m_mixer = new AudioMixer { name = "MainMixer" };
            m_mixer.SetFloat("MasterVolume", 0f);
            m_mixer.SetFloat("MusicVolume", -10f);
            m_mixer.SetFloat("SFXVolume", -5f);
            go.AddComponent<AudioManager>();
            AudioSource audioSource = go.AddComponent<AudioSource>();
            // The clip names are the core UI audio constants, and they show up as Program's
            // [sound] lines.
            AudioClip[] arClips = new[] { CoreUIAudioConstants.SfxButtonPress, CoreUIAudioConstants.SfxControlMapperIgnoreInput, CoreUIAudioConstants.SfxSwitchPage }
                .Select(_strName => new AudioClip { name = _strName }).ToArray();
            go.AddComponent<UIAudio>().Set(("m_audioSource", audioSource), ("m_arClips", arClips));

            go.AddComponent<RewiredControllerManager>();
            go.AddComponent<PlayerMousePointer>();
            go.AddComponent<EventSystem>();
        }

        /// <summary>
        /// Makes a new group on each call, named after a slider's group and pointing at m_mixer.
        /// Called before BuildManagers, it would get a null mixer.
        /// </summary>
        AudioMixerGroup MixerGroup(string _strName) => new AudioMixerGroup { name = _strName, audioMixer = m_mixer };

        void BuildSettingsMenu(Transform _canvas)
        {
            // Builds the settings window, its tabs, the info tooltip and the bottom buttons, then
            // hands them all to GameSettingsMenu in a single Set.
            GameObject go = Ui("GameSettingsMenu", _canvas, true);
            go.AddComponent<CanvasGroup>();
            // Assigned before the tabs are built, because the promotion tab wires its check button
            // to this menu.
            m_settingsMenu = go.AddComponent<GameSettingsMenu>();

            // m_windowCanvas and m_window must be set before the tab builders run. SubMenu parents
            // into m_window, and the controller and mouse-keyboard menus receive m_windowCanvas.
            m_windowCanvas = Ui<Canvas>("Window", go.transform);
            m_window = m_windowCanvas.transform;
            m_tabs = Ui<ToggleGroup>("Tabs", m_window);

            // List order is both tab order and the order the menu receives, and Video is built
            // first. The two mapper tabs get the menu root, so their mappers sit beside the window
            // rather than inside a tab page.
            List<GameSettingsSubMenu> liMenus = new List<GameSettingsSubMenu>
            {
                BuildVideoMenu(),
                BuildGraphicsMenu(),
                BuildAudioMenu(),
                BuildGameplayMenu(),
                BuildControllerMenu(go.transform),
                BuildMouseKeyboardMenu(go.transform),
                BuildPromotionMenu(),
            };

            RectTransform rtTooltip = (RectTransform)Ui("InfoTooltip", go.transform).transform;
            // The tooltip has a fixed 320 by 120 size and holds the title and description texts
            // that are passed to the menu below.
            rtTooltip.sizeDelta = new Vector2(320f, 120f);

            Transform buttons = Ui("Buttons", go.transform).transform;
            // Each call makes one more button wired to the same menu method. Leave and Save are
            // each called twice, once for the instant variant and once for the hold variant.
            GameObject Leave(string _strName) => Button<Button>(_strName, buttons, "Button.Leave", (m_settingsMenu, nameof(GameSettingsMenu.LeaveAndRevertChanges))).gameObject;
            GameObject Save(string _strName) => Button<Button>(_strName, buttons, "Button.Save", (m_settingsMenu, nameof(GameSettingsMenu.LeaveAndSaveChanges))).gameObject;
            // These three buttons are only wired to menu methods and are not passed to the menu in
            // Set.
            Button<Button>("RevertButton", buttons, null, (m_settingsMenu, nameof(GameSettingsMenu.RevertActiveMenuChanges)));
            Button<Button>("RestoreDefaultsButton", buttons, null, (m_settingsMenu, nameof(GameSettingsMenu.RestoreDefaultsForActiveMenu)));
            Button<Button>("RestoreAllDefaultsButton", buttons, null, (m_settingsMenu, nameof(GameSettingsMenu.RestoreDefaultsAllMenus)));

            m_settingsMenu.Set(
                ("m_rectTransform", go.transform),
                ("m_rtInfoTooltip", rtTooltip),
                ("m_txtInfoTooltipTitle", Text("InfoTooltip_Title", rtTooltip)),
                ("m_txtInfoTooltipDescription", Text("InfoTooltip_Description", rtTooltip)),
                ("m_goBtnLeaveWithoutSaveInstant", Leave("LeaveButton")),
                ("m_goBtnLeaveWithoutSaveHold", Leave("LeaveHoldButton")),
                ("m_goBtnSaveInstant", Save("SaveButton")),
                ("m_goBtnSaveHold", Save("SaveHoldButton")),
                ("m_menuToggleGroup", m_tabs),
                ("m_liSettingMenus", liMenus));
        }

        /// <summary>
        /// A tab: its open toggle, title, pending-changes marker and pages; with two or more pages a
        /// toggle per page is spawned.
        /// </summary>
        T SubMenu<T>(string _strName, int _iPages, out Transform[] _arPages) where T : GameSettingsSubMenu
        {
            // Every tab gets its own object under m_window, with a CanvasGroup and the submenu
            // component.
            GameObject go = Ui(_strName, m_window, true);
            go.AddComponent<CanvasGroup>();
            T menu = go.AddComponent<T>();

            // Post-increment: the first call compares 0 and then counts up, so only the first tab
            // passes true.
            Toggle tab = Toggle("Tab_" + _strName, go.transform, m_iSubMenus++ == 0);
            // The tab label is localized from Tab.NAME, for example Tab.Video, and 0.6 grey is set
            // as its inactive text colour.
            GameSettingOpenMenuToggle openMenuToggle = tab.gameObject.AddComponent<GameSettingOpenMenuToggle>().Set(
                ("m_toggle", tab),
                ("m_text", LocaText("Tab_" + _strName + "_Label", tab.transform, "Tab." + _strName).GetComponent<TextMeshProUGUI>()),
                ("m_textInactiveColor", new Color(0.6f, 0.6f, 0.6f)),
                ("m_imgBorder", Ui<Image>("Tab_" + _strName + "_Border", tab.transform)),
                ("m_imgFill", Ui<Image>("Tab_" + _strName + "_Fill", tab.transform)));

            // The title uses the same Tab key and is the graphic tinted while changes are pending.
            // The pending marker is a literal asterisk.
            TextMeshProUGUI title = LocaText(_strName + "_Title", go.transform, "Tab." + _strName).GetComponent<TextMeshProUGUI>();
            GameObject goPending = Text(_strName + "_PendingChanges", go.transform, "*").gameObject;

            _arPages = new Transform[_iPages];
            CanvasGroup[] arPageGroups = new CanvasGroup[_iPages];
            // Pages are named NAME_Page1, NAME_Page2 and so on. Each gets a CanvasGroup that goes
            // into the menu's page array, and its transform goes back to the caller to be filled.
            for (int i = 0; i < _iPages; i++)
            {
                arPageGroups[i] = Ui(_strName + "_Page" + (i + 1), go.transform, true).AddComponent<CanvasGroup>();
                _arPages[i] = arPageGroups[i].transform;
            }
            ToggleGroup pageToggles = Ui<ToggleGroup>(_strName + "_PageToggles", go.transform);
            // The spawner is a plain object created with new, not a component. Its template toggle
            // lives under the inactive templates root, and it is given the page-toggle group as
            // its parent.
            ArrayUiElementSpawner<Toggle> spawner = new ArrayUiElementSpawner<Toggle>().Set(
                ("m_prefab", Toggle(_strName + "_PageToggle", m_prefabs)), ("m_parent", pageToggles.transform));

            return menu.Set(
                ("m_openMenuToggle", openMenuToggle),
                ("m_goPendingChanges", goPending),
                ("m_arPendingChangesColorGraphics", new Graphic[] { title }),
                ("m_arMenuPages", arPageGroups),
                ("m_pageToggleGroup", pageToggles),
                ("m_pageToggleSpawner", spawner));
        }

        /// <summary>
        /// A setting row: the control object with its label and value text; the label is tinted while
        /// the setting has pending changes.
        /// </summary>
        static T Control<T>(string _strName, Transform _parent, string _strKey, out GameObject _go) where T : Component
        {
            _go = Ui(_strName, _parent);
            // The label text is the control's own name, so it can be read in the screen dump. The
            // value text starts empty.
            TextMeshProUGUI label = Text(_strName + "_Label", _go.transform, _strName);
            TextMeshProUGUI value = Text(_strName + "_Value", _go.transform);
            // Every control gets its storage key, its value text, and its label as the single
            // pending-changes graphic. Callers add the type-specific fields with a second Set.
            return _go.AddComponent<T>().Set(("m_strStorageKey", _strKey), ("m_txtCurrentValue", value), ("m_arPendingChangesColorGraphics", new Graphic[] { label }));
        }

        static GameSettingToggleControl ToggleControl(string _strName, Transform _parent, string _strKey)
        {
            GameSettingToggleControl control = Control<GameSettingToggleControl>(_strName, _parent, _strKey, out GameObject go);
            // The toggle is added to the row object itself, so a click on the row's name reaches
            // it. The On and Off texts come from the shared table.
            return control.Set(("m_toggle", go.AddComponent<Toggle>()), ("m_onText", Loc("On", "On")), ("m_offText", Loc("Off", "Off")));
        }

        static T SliderControl<T>(string _strName, Transform _parent, string _strKey, float _fMin, float _fMax, bool _bWholeNumbers,
            int _iFormatMode, float _fFormatModification = 1f, bool _bNormalized = false) where T : GameSettingSliderControl
        {
            T control = Control<T>(_strName, _parent, _strKey, out GameObject go);
            // Range, whole-number flag, format mode and multiplier all go to the control. With the
            // default arguments the multiplier is 1 and the value is not normalized.
            return control.Set(
                ("m_slider", Slider(go, _fMin, _fMax, _bWholeNumbers)),
                ("m_eValueFormatMode", _iFormatMode),
                ("m_fValueFormatModification", _fFormatModification),
                ("m_bUseNormalizedSliderValue", _bNormalized));
        }

        /// <summary>
        /// Presets are addressed by index: n presets give a whole-number slider from 0 to n - 1,
        /// shown as absolute values. For example, 3 presets give 0, 1 and 2.
        /// </summary>
        static GameSettingPresetSliderControl PresetSlider(string _strName, Transform _parent, string _strKey, int _iPresets) =>
            SliderControl<GameSettingPresetSliderControl>(_strName, _parent, _strKey, 0f, _iPresets - 1, true, c_iAbsolute);

        /// <summary>
        /// A preset container asset with one wrapper asset per preset; the preset's name is its
        /// string entry.
        /// </summary>
        static TContainer Presets<TContainer, TPresetSO, TPreset>(string _strPresetField, int _iDefault, params (string strEntry, (string, object)[] arFields)[] _arPresets)
            where TContainer : ScriptableObject where TPresetSO : ScriptableObject where TPreset : new()
        {
            // Each preset becomes its own asset, named by its string entry and wrapping a new
            // TPreset with its listed fields set and m_localizedName taken from that entry. For
            // example, the Medium texture preset becomes asset Medium with m_iMasterTextureLimit
            // 1.
            TPresetSO[] arPresetSOs = _arPresets.Select(_preset => Asset<TPresetSO>(_preset.strEntry,
                (_strPresetField, new TPreset().Set(_preset.arFields).Set(("m_localizedName", Loc(_preset.strEntry, _preset.strEntry)))))).ToArray();
            // The container is named after its type and stores the default index and the preset
            // assets in argument order, so the default indexes into that order.
            return Asset<TContainer>(typeof(TContainer).Name, ("m_iDefaultValue", _iDefault), ("m_arSettingPresets", arPresetSOs));
        }

        GameSettingsSubMenu BuildVideoMenu()
        {
            VideoSettingsMenu menu = SubMenu<VideoSettingsMenu>("Video", 1, out Transform[] arPages);
            Transform page = arPages[0];

            // The window-mode control owns a single option toggle; the three window modes come
            // from the container asset, not from extra toggles here.
            GameSettingToggleGroupControl windowMode = Control<GameSettingToggleGroupControl>("WindowMode", page, "Setting_WindowMode", out GameObject goWindowMode);
            ToggleGroup windowModes = Ui<ToggleGroup>("WindowModes", goWindowMode.transform);
            Toggle option = Toggle("WindowModeOption", windowModes.transform);
            LocalizeStringEvent optionText = LocaText("WindowModeOption_Label", option.transform, "WindowMode.Fullscreen");
            GameSettingSingleSelectionToggle selectionToggle = option.gameObject.AddComponent<GameSettingSingleSelectionToggle>().Set(
                ("m_toggle", option), ("m_text", optionText.GetComponent<TextMeshProUGUI>()), ("m_localizeStringEvent", optionText));
            windowMode.Set(("m_selectionToggle", selectionToggle), ("m_toggleGroup", windowModes));

            // Default index 0 is the full-screen-window preset, the same mode ApplyProjectSettings
            // sets for the display.
            WindowModeSettingContainer_SO windowModeContainer = Presets<WindowModeSettingContainer_SO, WindowModeSettingPreset_SO, WindowModeSettingPreset>("m_windowModePreset", 0,
                ("WindowMode.Fullscreen", new (string, object)[] { ("m_eWindowMode", FullScreenMode.FullScreenWindow) }),
                ("WindowMode.Exclusive", new (string, object)[] { ("m_eWindowMode", FullScreenMode.ExclusiveFullScreen) }),
                ("WindowMode.Windowed", new (string, object)[] { ("m_eWindowMode", FullScreenMode.Windowed) }));

            ScreenResolutionSliderControl resolution = SliderControl<ScreenResolutionSliderControl>("ScreenResolution", page, "Setting_ScreenResolution", 0f, 1f, true, c_iAbsolute);
            // The custom format 0'%' prints the whole value followed by a literal percent sign, so
            // 75 shows as 75%. The quotes keep .NET from scaling the value by 100.
            GameSettingSliderControl renderScale = SliderControl<GameSettingSliderControl>("RenderScale", page, "Setting_RenderScale", 50f, 100f, true, c_iAbsolute)
                .Set(("m_bUseCustomValueFormat", true), ("m_strCustomValueFormat", "0'%'"));
            GameSettingToggleControl vSync = ToggleControl("VSync", page, "Setting_VSync");
            // The info button sits inside the VSync row and carries the V-Sync title and
            // description from the table.
            Ui<UIScreenInfoButton>("VSyncInfo", vSync.transform).Set(("m_title", Loc("Info.VSync.Title")), ("m_description", Loc("Info.VSync.Description")));
            TargetFrameRateSliderControl frameRate = SliderControl<TargetFrameRateSliderControl>("FrameRateLimit", page, "Setting_FrameRateLimit", 30f, 241f, true, c_iAbsolute);
            // The frame-rate row gets its own CanvasGroup and the localized Unlimited text.
            frameRate.Set(("m_canvasGroup", frameRate.gameObject.AddComponent<CanvasGroup>()), ("m_unlimitedText", Loc("Unlimited", "Unlimited")));

            return menu.Set(
                ("m_windowModeSelector", windowMode),
                ("m_windowModeSettingContainerSO", windowModeContainer),
                ("m_screenResolutionSlider", resolution),
                ("m_renderResolutionScaleSlider", renderScale),
                ("m_vSyncToggle", vSync),
                ("m_frameRateLimitSlider", frameRate));
        }

        GameSettingsSubMenu BuildGraphicsMenu()
        {
            GraphicsSettingsMenu menu = SubMenu<GraphicsSettingsMenu>("Graphics", 1, out Transform[] arPages);
            Transform page = arPages[0];
            (string, (string, object)[]) Empty(string _strEntry) => (_strEntry, new (string, object)[0]);

            // Defaults are Medium shadow quality (index 1 of Low, Medium, High), High shadow
            // resolution (index 1 of Low, High), High texture quality with texture limit 0, and
            // High antialiasing. Shadow resolution reuses the shadow-quality preset types. Among
            // the antialiasing presets, only Off sets m_bEnabled, to false.
            return menu.Set(
                ("m_shadowQualitySlider", PresetSlider("ShadowQuality", page, "Setting_ShadowQuality", 3)),
                ("m_shadowQualitySettingContainer", Presets<ShadowQualitySettingContainer_SO, ShadowQualitySettingPreset_SO, ShadowQualitySettingPreset>(
                    "m_shadowQualityPreset", 1, Empty("Low"), Empty("Medium"), Empty("High"))),
                ("m_shadowResolutionSlider", PresetSlider("ShadowResolution", page, "Setting_ShadowResolution", 2)),
                ("m_shadowResolutionSettingContainer", Presets<ShadowQualitySettingContainer_SO, ShadowQualitySettingPreset_SO, ShadowQualitySettingPreset>(
                    "m_shadowQualityPreset", 1, Empty("Low"), Empty("High"))),
                ("m_textureQualitySlider", PresetSlider("TextureQuality", page, "Setting_TextureQuality", 3)),
                ("m_textureQualitySettingContainer", Presets<TextureQualitySettingContainer_SO, TextureQualitySettingPreset_SO, TextureQualitySettingPreset>("m_textureQualityPreset", 2,
                    ("Low", new (string, object)[] { ("m_iMasterTextureLimit", 2) }),
                    ("Medium", new (string, object)[] { ("m_iMasterTextureLimit", 1) }),
                    ("High", new (string, object)[] { ("m_iMasterTextureLimit", 0) }))),
                ("m_antiAliasingQualitySlider", PresetSlider("AntiAliasing", page, "Setting_AntiAliasing", 3)),
                ("m_antiAliasingQualitySettingContainer", Presets<AntiAliasingQualitySettingContainer_SO, AntiAliasingQualitySettingPreset_SO, AntiAliasingQualitySettingPreset>("m_qualityPreset", 2,
                    ("Off", new (string, object)[] { ("m_bEnabled", false), ("m_eQuality", AntialiasingQuality.Low) }),
                    ("Medium", new (string, object)[] { ("m_eQuality", AntialiasingQuality.Medium) }),
                    ("High", new (string, object)[] { ("m_eQuality", AntialiasingQuality.High) }))),
                ("m_ambientOcclusionToggle", ToggleControl("AmbientOcclusion", page, "Setting_AmbientOcclusion")),
                ("m_hdrRenderingToggle", ToggleControl("HDR", page, "Setting_HDR")),
                ("m_anisotropicTexturesToggle", ToggleControl("AnisotropicTextures", page, "Setting_AnisotropicTextures")));
        }

        GameSettingsSubMenu BuildAudioMenu()
        {
            AudioSettingsMenu menu = SubMenu<AudioSettingsMenu>("Audio", 1, out Transform[] arPages);
            // Each volume slider spans 0 to 1 with fractions, uses the normalized value and
            // displays it multiplied by 100. Its mixer group is named Master, Music or SFX, the
            // prefixes of the mixer parameters set in BuildManagers, and only Master uses the
            // master volume range.
            AudioSettingSliderControl Volume(string _strGroup, bool _bMaster) =>
                SliderControl<AudioSettingSliderControl>(_strGroup + "Volume", arPages[0], "Setting_" + _strGroup + "Volume", 0f, 1f, false, c_iNormalizedMultiplied, 100f, true)
                    .Set(("m_mixerGroup", MixerGroup(_strGroup)), ("m_bUseMasterVolumeRange", _bMaster));
            return menu.Set(("m_arVolumeSliders", new[] { Volume("Master", true), Volume("Music", false), Volume("SFX", false) }));
        }

        GameSettingsSubMenu BuildGameplayMenu()
        {
            GameplaySettingsMenu menu = SubMenu<GameplaySettingsMenu>("Gameplay", 1, out Transform[] arPages);
            Transform page = arPages[0];
            // Dialogue speed defaults to Medium, 0.02 per character; Low is 0.05 and High is
            // 0.005, so a higher preset means a shorter interval. strState prints the interval in
            // use.
            return menu.Set(
                ("m_runInBackgroundToggle", ToggleControl("RunInBackground", page, "Setting_RunInBackground")),
                ("m_dialogueScrollSpeedSlider", PresetSlider("DialogueScrollSpeed", page, "Setting_DialogueScrollSpeed", 3)),
                ("m_dialogueScrollSpeedPresetContainerSO", Presets<DialogueScrollSpeedSettingContainer_SO, DialogueScrollSpeedSettingPreset_SO, DialogueScrollSpeedSettingPreset>("m_settingPreset", 1,
                    ("Low", new (string, object)[] { ("m_fShowNextCharacterInterval", 0.05f) }),
                    ("Medium", new (string, object)[] { ("m_fShowNextCharacterInterval", 0.02f) }),
                    ("High", new (string, object)[] { ("m_fShowNextCharacterInterval", 0.005f) }))),
                ("m_centerHudToggle", ToggleControl("CenterHud", page, "Setting_CenterHud")));
        }

        GameSettingsSubMenu BuildControllerMenu(Transform _settingsMenu)
        {
            // Two pages: the first holds the basic rows and the mapper button, and the second
            // holds the advanced targeting toggles with their option groups.
            ControllerSettingsMenu menu = SubMenu<ControllerSettingsMenu>("Controller", 2, out Transform[] arPages);
            Transform page = arPages[0];
            // The joystick mapper sits under the settings menu root, beside the window. Attack and
            // Dash go in column 0 and Interact in column 1.
            ControlMapperUI mapper = ControlMapper("JoystickMapper", _settingsMenu, true,
                RemappableAction("Attack", Actions.Attack), RemappableAction("Dash", Actions.Dash), RemappableAction("Interact", Actions.Interact, _iColumn: 1));
            // A UIButton wired by method name to this menu's OpenControlMapper.
            Button<UIButton>("OpenJoystickMapperButton", page, null, (menu, nameof(ControllerSettingsMenu.OpenControlMapper)));

            // Percent sliders span 0 to 1 and display the absolute value multiplied by 100. Dead
            // zones span 0 to 0.5 and are shown as they are.
            GameSettingSliderControl Percent(string _strName, Transform _parent) =>
                SliderControl<GameSettingSliderControl>(_strName, _parent, "Setting_" + _strName, 0f, 1f, false, c_iAbsoluteMultiplied, 100f);
            GameSettingSliderControl DeadZone(string _strName) =>
                SliderControl<GameSettingSliderControl>(_strName, page, "Setting_" + _strName, 0f, 0.5f, false, c_iAbsolute);
            // Each player's targeting sliders sit inside that player's own CanvasGroup on page 2,
            // while the two toggles sit directly on the page.
            CanvasGroup Options(string _strName) => Ui<CanvasGroup>(_strName, arPages[1]);
            CanvasGroup optionsP1 = Options("AdvancedTargetingP1Options");
            CanvasGroup optionsP2 = Options("AdvancedTargetingP2Options");

            // P1's option group goes in as m_canvasGroupAdvancedTargeting, with no P1 suffix, next
            // to its P2 counterpart. The tween component is added to page 1's object.
            return menu.Set(
                ("m_windowCanvas", m_windowCanvas),
                ("m_controlMapper", mapper),
                ("m_stationaryCastingToggle", ToggleControl("StationaryCasting", page, "Setting_StationaryCasting")),
                ("m_leftStickDeadzoneSlider", DeadZone("LeftStickDeadZone")),
                ("m_rightStickDeadzoneSlider", DeadZone("RightStickDeadZone")),
                ("m_rumbleStrengthSlider", Percent("RumbleStrength", page)),
                ("m_playerTargetingConstantsSO", Asset<PlayerTargetingConstants_SO>("PlayerTargetingConstants")),
                ("m_canvasGroupAdvancedTargeting", optionsP1),
                ("m_advancedTargetingP1Toggle", ToggleControl("AdvancedTargetingP1", arPages[1], "Setting_AdvancedTargetingP1")),
                ("m_rangePrecisionTargetingSliderP1", Percent("RangePrecisionP1", optionsP1.transform)),
                ("m_hostileTargetPrioritySliderP1", Percent("HostileTargetPriorityP1", optionsP1.transform)),
                ("m_canvasGroupAdvancedTargetingP2", optionsP2),
                ("m_advancedTargetingP2Toggle", ToggleControl("AdvancedTargetingP2", arPages[1], "Setting_AdvancedTargetingP2")),
                ("m_rangePrecisionTargetingSliderP2", Percent("RangePrecisionP2", optionsP2.transform)),
                ("m_hostileTargetPrioritySliderP2", Percent("HostileTargetPriorityP2", optionsP2.transform)),
                ("m_controlMapperButtonAnimation", page.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>()));
        }

        GameSettingsSubMenu BuildMouseKeyboardMenu(Transform _settingsMenu)
        {
            MouseKeyboardSettingsMenu menu = SubMenu<MouseKeyboardSettingsMenu>("MouseKeyboard", 1, out Transform[] arPages);
            Transform page = arPages[0];
            // Each movement entry names its axis pole and its layout: the four WASD directions use
            // the keyboard-movement layout, and Move To Cursor uses the left-mouse layout. The
            // ability entries leave the layout at its default and sit in column 1.
            ControlMapperUI mapper = ControlMapper("KeyboardMapper", _settingsMenu, false,
                RemappableAction("Move Up", Actions.MoveVertical, Rewired.Pole.Positive, InputConfiguration.c_iLayoutKeyboardMovement),
                RemappableAction("Move Down", Actions.MoveVertical, Rewired.Pole.Negative, InputConfiguration.c_iLayoutKeyboardMovement),
                RemappableAction("Move Left", Actions.MoveHorizontal, Rewired.Pole.Negative, InputConfiguration.c_iLayoutKeyboardMovement),
                RemappableAction("Move Right", Actions.MoveHorizontal, Rewired.Pole.Positive, InputConfiguration.c_iLayoutKeyboardMovement),
                RemappableAction("Move To Cursor", Actions.MoveToCursor, Rewired.Pole.Positive, InputConfiguration.c_iLayoutLeftMouseMovement),
                RemappableAction("Attack", Actions.Attack, _iColumn: 1),
                RemappableAction("Dash", Actions.Dash, _iColumn: 1),
                RemappableAction("Interact", Actions.Interact, _iColumn: 1));
            Button<UIButton>("OpenKeyboardMapperButton", page, null, (menu, nameof(MouseKeyboardSettingsMenu.OpenControlMapper)));

            // Stationary casting here uses its own MK storage key, separate from the controller
            // tab's, and strState prints both values.
            return menu.Set(
                ("m_windowCanvas", m_windowCanvas),
                ("m_controlMapper", mapper),
                ("m_stationaryCastingToggle", ToggleControl("StationaryCastingMK", page, "Setting_StationaryCastingMK")),
                ("m_keyboardMovementToggle", ToggleControl("KeyboardMovement", page, "Setting_KeyboardMovement")),
                ("m_doubleClickMoveToggle", ToggleControl("DoubleClickMove", page, "Setting_DoubleClickMove")),
                ("m_confineCursorToggle", ToggleControl("ConfineCursor", page, "Setting_ConfineCursor")),
                ("m_controlMapperButtonAnimation", page.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>()));
        }

        GameSettingsSubMenu BuildPromotionMenu()
        {
            PromotionItemsMenu menu = SubMenu<PromotionItemsMenu>("Promotion", 1, out Transform[] arPages);
            Transform page = arPages[0];
            // The code field accepts at most 16 characters and shows the localized Promo.Keyboard
            // prompt as its placeholder.
            TMP_InputField inputField = Ui<TMP_InputField>("PromoCodeInput", page);
            inputField.placeholder = LocaText("PromoCodeInput_Placeholder", inputField.transform, "Promo.Keyboard").GetComponent<TextMeshProUGUI>();
            inputField.characterLimit = 16;
            // The check button has two targets: unlocking on this menu and saving codes on the
            // settings menu. It relies on m_settingsMenu, which BuildSettingsMenu sets before
            // building any tab.
            UIButton checkButton = Button<UIButton>("CheckCodeButton", page, null,
                (menu, nameof(PromotionItemsMenu.UnlockPromotionCode)), (m_settingsMenu, nameof(GameSettingsMenu.SavePromotionCodes)));

            // The result texts come from the table. Promo.Valid ends in a colon and a space, as a
            // prefix for further text.
            return menu.Set(
                ("m_uiConstants", m_uiConstants),
                ("m_inputField", inputField),
                ("m_validationText", Text("PromoResult", page)),
                ("m_checkCodeButton", checkButton),
                ("m_goLayoutSpacing", Ui("PromoSpacing", page)),
                ("m_goLayoutSpacingUnderButton", Ui("PromoSpacingUnderButton", page)),
                ("m_validationValid", Loc("Promo.Valid")),
                ("m_validationInvalid", Loc("Promo.Invalid")),
                ("m_validationAlreadyUnlocked", Loc("Promo.AlreadyUnlocked")),
                ("m_onScreenKeyboardDescription", Loc("Promo.Keyboard")));
        }

        static ControlMapperActionLayoutData_SO.ActionDataEntry RemappableAction(string _strName, int _iActionId,
            Rewired.Pole _eContribution = Rewired.Pole.Positive, int _iLayoutId = -1, int _iColumn = 0)
        {
            RemappableActionData_SO action = Asset<RemappableActionData_SO>(_strName,
                ("m_iActionId", _iActionId), ("m_iMapCategoryId", Category.Default), ("m_eAxisContribution", _eContribution),
                ("m_iLayoutId", _iLayoutId), ("m_bRemappable", true), ("m_strActionName", _strName));
            return new ControlMapperActionLayoutData_SO.ActionDataEntry().Set(("m_remappableActionSO", action), ("m_iMenuColumn", _iColumn));
        }

        ControlMapperUI ControlMapper(string _strName, Transform _parent, bool _bJoystick, params ControlMapperActionLayoutData_SO.ActionDataEntry[] _arActions)
        {
            // Builds one mapper: title, edit-player button, a two-column grid, a row template
            // under the templates root, and the assignment popup. It sets them all on
            // ControlMapperUI together with a layout asset holding the given actions.
            GameObject go = Ui(_strName, _parent, true);
            go.AddComponent<CanvasGroup>();
            ControlMapperUI mapper = go.AddComponent<ControlMapperUI>();

            LocalizeStringEvent title = LocaText(_strName + "_Title", go.transform, "Mapper.Title");
            // Wired to ToggleActivePlayer. Its localized label is looked up again at the end and
            // handed to the mapper.
            UIButton editPlayer = Button<UIButton>(_strName + "_EditPlayer", go.transform, "Mapper.EditPlayer", (mapper, nameof(ControlMapperUI.ToggleActivePlayer)));
            CanvasGroup grid = Ui<CanvasGroup>(_strName + "_Grid", go.transform);
            // Exactly two columns; the entries built in this class use only columns 0 and 1.
            RectTransform[] arColumns = { (RectTransform)Ui(_strName + "_Column1", grid.transform).transform, (RectTransform)Ui(_strName + "_Column2", grid.transform).transform };

            // The row template lives under the inactive templates root and has its own CanvasGroup
            // and UIButton besides the glyph component.
            GameObject goRow = Ui(_strName + "_Row", m_prefabs);
            ControlMapperActionElementGlyph glyph = goRow.AddComponent<ControlMapperActionElementGlyph>();
            TextMeshProUGUI actionName = Text(_strName + "_Row_Action", goRow.transform);
            glyph.Set(
                ("m_canvasGroup", goRow.AddComponent<CanvasGroup>()),
                ("m_txtAction", actionName),
                ("m_button", goRow.AddComponent<UIButton>()),
                ("m_imgGlyph", Ui<Image>(_strName + "_Row_Glyph", goRow.transform)),
                ("m_txtGlyph", Text(_strName + "_Row_GlyphText", goRow.transform)),
                ("m_arPendingChangesColorGraphics", new Graphic[] { actionName }));

            GameObject goPopup = Ui(_strName + "_AssignmentPopup", go.transform);
            // The popup receives both prompt texts, one for keyboard and mouse and one for
            // joystick.
            ControlMapperInputAssignmentPopup popup = goPopup.AddComponent<ControlMapperInputAssignmentPopup>().Set(
                ("m_canvasGroup", goPopup.AddComponent<CanvasGroup>()),
                ("m_txtActionName", Text(_strName + "_AssignmentPopup_Action", goPopup.transform)),
                ("m_imgActionGlyph", Ui<Image>(_strName + "_AssignmentPopup_Glyph", goPopup.transform)),
                ("m_txtActionGlyph", Text(_strName + "_AssignmentPopup_GlyphText", goPopup.transform)),
                ("m_txtAssignmentText", Text(_strName + "_AssignmentPopup_Prompt", goPopup.transform)),
                ("m_assignmentTextKeyboardMouse", Loc("Mapper.AssignKeyboard")),
                ("m_assignmentTextKeyboardJoystick", Loc("Mapper.AssignJoystick")));

            // The cancel id is the action InputConfiguration binds to Escape and Back in the
            // Assignment category. GetComponentInChildren is called with true because the whole
            // scene is still inactive at this point; without it, the lookup would skip inactive
            // objects and return null.
            return mapper.Set(
                ("p_actionElementGlyph", glyph),
                ("m_actionLayoutSO", Asset<ControlMapperActionLayoutData_SO>(_strName + "Layout", ("m_arRemappableActions", _arActions))),
                ("m_bJoystickMapping", _bJoystick),
                ("m_canvasGroupInputGrid", grid),
                ("m_inputAssignmentPopup", popup),
                ("m_goPendingChanges", Text(_strName + "_PendingChanges", go.transform, "*").gameObject),
                ("m_arPendingChangesColorGraphics", new Graphic[] { title.GetComponent<TextMeshProUGUI>() }),
                ("m_arActionColumns", arColumns),
                ("m_iCancelActiveAssignment", Actions.CancelElementAssignment),
                ("m_titleLocaText", title),
                ("m_editPlayerButtonLocaText", editPlayer.GetComponentInChildren<LocalizeStringEvent>(true)));
        }

        void BuildMovementChoiceMenu(Transform _canvas)
        {
            // Builds a mouse choice and a keyboard choice in one toggle group, plus a Play button.
            GameObject go = Ui("MovementChoiceMenu", _canvas, true);
            go.AddComponent<CanvasGroup>();
            MkMovementChoiceMenu menu = go.AddComponent<MkMovementChoiceMenu>();
            ToggleGroup choices = Ui<ToggleGroup>("MovementChoices", go.transform);

            MkMovementChoiceToggle Choice(string _strName)
            {
                Toggle toggle = Toggle(_strName, choices.transform);
                // The group is assigned explicitly, so Unity keeps at most one of the two choices
                // on at a time.
                toggle.group = choices;
                return toggle.gameObject.AddComponent<MkMovementChoiceToggle>().Set(
                    ("m_toggle", toggle),
                    ("m_txtTitle", Text(_strName + "_Title", toggle.transform, _strName)),
                    ("m_txtSelected", Text(_strName + "_Selected", toggle.transform, "Selected")),
                    ("m_imgBorder", Ui<Image>(_strName + "_Border", toggle.transform)),
                    ("m_selectedTextColor", new Color(1f, 0.85f, 0.3f)));
            }

            // The mouse choice is created first, so it comes before the keyboard choice in the
            // screen dump.
            menu.Set(("m_mouseMovementToggle", Choice("MouseMovementChoice")), ("m_keyboardMovementToggle", Choice("KeyboardMovementChoice")));
            // Wired to OnPlayButtonClicked by method name.
            Button<Button>("PlayButton", go.transform, null, (menu, nameof(MkMovementChoiceMenu.OnPlayButtonClicked)));
        }
    }
}
