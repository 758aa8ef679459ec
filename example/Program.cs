/*
 * Runs the example as a console program. It parses options, routes Unity log messages and played
 * sounds to standard output, applies the project settings, registers the input configuration,
 * builds the scene and activates its root. It then reads commands line by line, echoes each one,
 * dispatches it through strRunCommand and runs one frame after it. Commands reach UI objects
 * through FindObject, which searches only the visible part of the hierarchy as CollectVisible
 * walks it. The screen and state commands print that hierarchy and a snapshot of global settings.
 * The one Scene built in Main lives in s_scene for the object lookups and the state dump.
 */
using ELLEDEX.AbilityStateMachine;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core.GameSettings;
using Rewired;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace ELLEDEX.Example
{
    /// <summary>
    /// The host: Unity's part. It sets the project settings, builds and activates the scene, then
    /// reads one command a line, passes it in as the user's input, runs a frame and prints the result.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Set once in Main before the command loop; FindObject, strScreen and strState all start
        /// from it.
        /// </summary>
        static Scene s_scene;

        /// <summary>
        /// Returns 1 for an unknown option, and 0 once input ends or quit is read.
        /// </summary>
        public static int Main(string[] _arArgs)
        {
            // Defaults to a data folder under the working directory; --data replaces it.
            string strDataPath = Path.Combine(Environment.CurrentDirectory, "data");
            // Options come in name-value pairs, and the test i + 1 < length drops a trailing name
            // that has no value. For example, with three arguments only the first pair is read.
            for (int i = 0; i + 1 < _arArgs.Length; i += 2)
            {
                switch (_arArgs[i])
                {
                    case "--data": strDataPath = _arArgs[i + 1]; break;
                    case "--promo": UnityHost.SetStreamingAssetsPath(_arArgs[i + 1]); break;
                    // An unknown option ends the program with exit code 1 before anything is set
                    // up.
                    default: Console.WriteLine($"error: unknown option {_arArgs[i]}"); return 1;
                }
            }

            Console.OutputEncoding = Encoding.UTF8;
            // Hooked before the scene is built, so messages logged during setup and activation
            // already reach the console. Each message is prefixed with its log type in lower case,
            // for example [warning].
            Application.logMessageReceived += (_strCondition, _strStackTrace, _eType) => Console.WriteLine($"[{_eType.ToString().ToLower()}] {_strCondition}");
            // The clip names printed here are the core UI audio constants that Scene gives to
            // UIAudio.
            UnityHost.OnSoundPlayed += (_source, _clip) => Console.WriteLine($"[sound] {_clip.name}");

            // Host settings go in before any scene object exists. strState later reads
            // GameSettings.json from this persistent data path.
            UnityHost.SetPersistentDataPath(strDataPath);
            UnityHost.SetTouchScreenKeyboardSupported(true);
            // The steps run in this order: project settings, then input, then the scene. The root
            // is activated only after every object and field is in place, and one frame runs
            // before the first command is read.
            Scene.ApplyProjectSettings();
            InputConfiguration.Build();
            s_scene = Scene.Build();
            s_scene.m_goRoot.SetActive(true);
            UnityHost.RunFrame();

            string strLine;
            // A null line means end of input and ends the loop the same way quit does.
            while ((strLine = Console.ReadLine()) != null)
            {
                strLine = strLine.Trim();
                // Blank lines and lines starting with # are skipped with no echo and no frame.
                if (strLine.Length == 0 || strLine.StartsWith("#"))
                {
                    continue;
                }
                // The line is echoed before quit is checked, so quit itself shows in the output.
                Console.WriteLine("> " + strLine);
                if (strLine == "quit")
                {
                    break;
                }
                // A null result means success with nothing to print. Any other result is printed,
                // whether it is an error or a message.
                string strResult = strRunCommand(strLine);
                if (strResult != null)
                {
                    Console.WriteLine(strResult);
                }
                // A frame runs after every command, failed or not, so the command's effects show
                // in the next screen or state output.
                UnityHost.RunFrame();
            }
            return 0;
        }

        static string strRunCommand(string _strLine)
        {
            // Splits the line into the command word and the rest, then derives three views of the
            // rest: strFirst is its first word, strRest is everything after that word, and
            // iLastSpace splits off a trailing number. For slide MasterVolume 0.5, strFirst is
            // MasterVolume, strRest is 0.5 and iLastSpace is 12. The name before the last space
            // may itself contain spaces.
            string[] arWords = _strLine.Split(' ', 2);
            string strArgs = arWords.Length > 1 ? arWords[1].Trim() : "";
            int iLastSpace = strArgs.LastIndexOf(' ');
            string strFirst = strArgs.Split(' ')[0];
            // Skips the space after the first word; when the arguments are a single word, strRest
            // is empty.
            string strRest = strArgs.Length > strFirst.Length ? strArgs.Substring(strFirst.Length + 1) : "";

            // Guarded cases are tried in order, so a command whose guard fails falls through to a
            // later case with the same word, or to the unknown-command default. For example, pad
            // with anything other than connect or disconnect presses a joystick button, and slide
            // without a trailing number is reported as an unknown command.
            switch (arWords[0])
            {
                case "show" when strArgs == "settings":
                    s_scene.m_settingsMenu.Show();
                    return null;
                case "show" when strFirst == "movement" && strRest.Length > 0:
                    // For show movement NAME, MkMovementChoiceMenu first decides whether that
                    // character should see the menu. The callback prints a line once the menu
                    // finishes.
                    if (!MkMovementChoiceMenu.bShouldShowForCharacter(strRest))
                    {
                        return $"movement choice not shown for {strRest}";
                    }
                    MkMovementChoiceMenu.Instance.Show(strRest, () => Console.WriteLine($"movement choice finished for {strRest}"));
                    return null;
                case "forget":
                    MkMovementChoiceMenu.RemoveCharacterFromMovementChoiceList(strArgs);
                    return null;
                case "click":
                    return strReached(UnityHost.Click, strArgs);
                case "hover":
                    return strReached(UnityHost.PointerEnter, strArgs);
                case "unhover":
                    return strReached(UnityHost.PointerExit, strArgs);
                // The value is parsed with the invariant culture, so 0.5 reads the same under any
                // system locale. The command reports the object as unreachable when it has no
                // Slider or when Slide returns false.
                case "slide" when iLastSpace > 0 && float.TryParse(strArgs.Substring(iLastSpace + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float fValue):
                    return strReached(_go => _go.GetComponent<Slider>() is Slider slider && UnityHost.Slide(slider, fValue), strArgs.Substring(0, iLastSpace));
                case "type" when strFirst.Length > 0:
                    // The first word names the input field and the whole rest is the typed text.
                    // The text may therefore contain spaces, but the field name may not.
                    return strReached(_go => _go.GetComponent<TMP_InputField>() is TMP_InputField field && TMPHost.Type(field, strRest), strFirst);
                case "key":
                    // The name is tried as a key first, and as a mouse button only if that fails.
                    return RewiredHost.PressKey(strArgs) || RewiredHost.PressMouseButton(strArgs) ? null : $"error: no key or mouse button {strArgs}";
                case "pad" when strArgs == "connect":
                    RewiredHost.ConnectJoystick();
                    return null;
                case "pad" when strArgs == "disconnect":
                    return RewiredHost.DisconnectJoystick() ? null : "error: no joystick connected";
                case "pad":
                    return RewiredHost.PressJoystickButton(strArgs) ? null : $"error: no joystick or button {strArgs}";
                // For mouse X Y, X is the first word and Y is the text after the last space, both
                // parsed as invariant-culture floats. For example: mouse 640 360.
                case "mouse" when iLastSpace > 0 && float.TryParse(strFirst, NumberStyles.Float, CultureInfo.InvariantCulture, out float fX)
                    && float.TryParse(strArgs.Substring(iLastSpace + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float fY):
                    UnityHost.SetMousePosition(new Vector2(fX, fY));
                    return null;
                case "keyboard":
                    // Any text other than cancel is passed with true; cancel passes false.
                    return UnityHost.AnswerTouchScreenKeyboard(strArgs, strArgs != "cancel") ? null : "error: no on-screen keyboard open";
                case "locale":
                    // Matches the exact locale code, for example de. ApplyProjectSettings
                    // registers en and de.
                    UnityEngine.Localization.Locale locale = LocalizationSettings.AvailableLocales.Locales.FirstOrDefault(_locale => _locale.Identifier.Code == strArgs);
                    if (locale == null)
                    {
                        return $"error: no locale {strArgs}";
                    }
                    LocalizationSettings.SelectedLocale = locale;
                    return null;
                case "bugreport":
                    // A shortcut that clicks the button Scene builds under this name.
                    return strReached(UnityHost.Click, "SendBugReportButton");
                case "frames" when int.TryParse(strArgs, out int iFrames):
                    // Starts at 1 because the main loop runs one more frame after the command. For
                    // example, frames 5 runs four frames here and the fifth after returning. A
                    // count of 0 or below still gets that one frame.
                    for (int i = 1; i < iFrames; i++)
                    {
                        UnityHost.RunFrame();
                    }
                    return null;
                case "screen":
                    return strScreen();
                case "state":
                    return strState();
                default:
                    return $"error: unknown command {_strLine}";
            }
        }

        static string strReached(Func<GameObject, bool> _action, string _strName)
        {
            // Resolves the name through FindObject and then applies the action. The two error
            // texts tell a missing object apart from one whose action returned false.
            GameObject go = FindObject(_strName);
            if (go == null)
            {
                return $"error: nothing named {_strName}";
            }
            return _action(go) ? null : $"error: {_strName} can't be reached";
        }

        /// <summary>
        /// Finds a visible object by name (a copy's "(Clone)" may be left out) or by the text it or its
        /// label shows; "NAME#2" takes the second match in hierarchy order.
        /// </summary>
        static GameObject FindObject(string _strName)
        {
            int iMatch = 1;
            // A # at index 0 stays part of the name. The suffix is stripped only when it parses as
            // an int.
            int iHash = _strName.LastIndexOf('#');
            if (iHash > 0 && int.TryParse(_strName.Substring(iHash + 1), out iMatch))
            {
                _strName = _strName.Substring(0, iHash);
            }

            List<GameObject> liVisible = new List<GameObject>();
            // The depth callback is a no-op here. The list comes out in depth-first hierarchy
            // order, which fixes what a numbered match refers to.
            CollectVisible(s_scene.m_goRoot.transform, liVisible, _ => { });
            List<GameObject> liMatches = liVisible.Where(_go => _go.name == _strName || _go.name == _strName + "(Clone)").ToList();
            if (liMatches.Count == 0)
            {
                // The text search runs only when no name matched, and only objects with a
                // Selectable qualify. A label's own text object is therefore never returned, only
                // the control that holds it.
                liMatches = liVisible.Where(_go => _go.GetComponent<Selectable>() != null && _go.GetComponentsInChildren<TMP_Text>().Any(_text => _text.text == _strName)).ToList();
            }
            // An index below 1 or past the match count gives null, which strReached reports as
            // nothing named.
            return iMatch >= 1 && iMatch <= liMatches.Count ? liMatches[iMatch - 1] : null;
        }

        /// <summary>
        /// Visible: active, with no disabled Canvas and no fully transparent CanvasGroup on the way.
        /// </summary>
        static void CollectVisible(Transform _transform, List<GameObject> _liVisible, Action<int> _onDepth, int _iDepth = 0)
        {
            GameObject go = _transform.gameObject;
            // Returning here skips the object and its whole subtree, so the children of a hidden
            // panel are hidden too. activeInHierarchy already covers inactive parents; the Canvas
            // and CanvasGroup checks cover panels that are hidden without being deactivated.
            if (!go.activeInHierarchy || go.GetComponent<Canvas>() is Canvas canvas && !canvas.enabled || go.GetComponent<CanvasGroup>() is CanvasGroup group && group.alpha <= 0f)
            {
                return;
            }
            // The depth is reported just before the object is added, so the depth list stays
            // index-aligned with the visible list that strScreen walks.
            _onDepth(_iDepth);
            _liVisible.Add(go);
            for (int i = 0; i < _transform.childCount; i++)
            {
                CollectVisible(_transform.GetChild(i), _liVisible, _onDepth, _iDepth + 1);
            }
        }

        static string strScreen()
        {
            // Prints one line per visible object that has something to describe, indented one
            // space per depth. For example, a toggle three levels down prints three spaces, its
            // name, a colon and [on]. Objects with no details are left out, but their children
            // still print at their own depth.
            StringBuilder builder = new StringBuilder();
            List<GameObject> liVisible = new List<GameObject>();
            List<int> liDepths = new List<int>();
            CollectVisible(s_scene.m_goRoot.transform, liVisible, liDepths.Add);
            for (int i = 0; i < liVisible.Count; i++)
            {
                string strDetails = strDescribe(liVisible[i]);
                if (strDetails.Length > 0)
                {
                    builder.AppendLine($"{new string(' ', liDepths[i])}{liVisible[i].name}:{strDetails}");
                }
            }
            // TrimEnd drops the final line break. An empty dump is still printed as a blank line,
            // because the result is not null.
            return builder.ToString().TrimEnd();
        }

        static string strDescribe(GameObject _go)
        {
            // Builds the detail text from the components in GetComponents order, with at most one
            // switch entry per component. Values in their plain state are left out: white text, an
            // untinted image without a sprite, a position at the origin, and a fully visible,
            // interactable group.
            StringBuilder builder = new StringBuilder();
            foreach (Component component in _go.GetComponents<Component>())
            {
                switch (component)
                {
                    // TMP_InputField is matched before TMP_Text. The input field is itself a
                    // Selectable, so it can also get (disabled) below.
                    case TMP_InputField field: builder.Append($" input=\"{field.text}\""); break;
                    case TMP_Text text: builder.Append($" text=\"{text.text}\"" + (text.color != Color.white ? $" {text.color}" : "")); break;
                    case Image image when image.color != Color.white || image.sprite != null: builder.Append($" image={image.sprite?.name} {image.color}"); break;
                    case Toggle toggle: builder.Append(toggle.isOn ? " [on]" : " [off]"); break;
                    case Slider slider: builder.Append($" value={slider.value.ToString(CultureInfo.InvariantCulture)} ({slider.minValue}..{slider.maxValue})"); break;
                    // The Vector2 cast compares only x and y, so an object at the origin with a
                    // non-zero z prints no position.
                    case RectTransform rt when (Vector2)rt.position != Vector2.zero: builder.Append($" at ({rt.position.x}, {rt.position.y}) pivot ({rt.pivot.x}, {rt.pivot.y})"); break;
                    case CanvasGroup group when group.alpha < 1f || !group.interactable: builder.Append($" alpha={group.alpha}" + (group.interactable ? "" : " not-interactable")); break;
                }
                // Checked outside the switch, so a Toggle or Slider can show both its state and
                // (disabled).
                if (component is Selectable selectable && !selectable.IsInteractable())
                {
                    builder.Append(" (disabled)");
                }
            }
            return builder.ToString();
        }

        static string strState()
        {
            // Collects one line per area: global Unity settings, the scene's mixer, camera, light
            // and SSAO feature, static fields of the game's classes, and the locale. It then
            // appends the saved GameSettings.json contents on lines of their own, or none when the
            // file is missing.
            UniversalRenderPipelineAsset urp = UniversalRenderPipeline.asset;
            // Mixer values are read back in dB. BuildManagers sets them to 0, -10 and -5 when the
            // scene is built.
            s_scene.m_mixer.GetFloat("MasterVolume", out float fMaster);
            s_scene.m_mixer.GetFloat("MusicVolume", out float fMusic);
            s_scene.m_mixer.GetFloat("SFXVolume", out float fSfx);
            string strSettingsPath = Path.Combine(Application.persistentDataPath, "GameSettings.json");
            // Null targeting settings print none; otherwise the two slider values are printed
            // joined by a slash.
            Func<PlayerTargetingSettings, string> strTargeting = _settings => _settings == null ? "none" : $"{_settings.fRangePrecisionBalanceSliderValue}/{_settings.fHostileTargetPrioritySliderValue}";
            return string.Join(Environment.NewLine,
                $"screen: {Screen.currentResolution.width}x{Screen.currentResolution.height} {Screen.fullScreenMode}, ultra-wide {VideoSettingsMenu.bIsUltraWideAspectRatio}",
                $"quality: {QualitySettings.GetQualityLevel()} {QualitySettings.names[QualitySettings.GetQualityLevel()]}, vSyncCount {QualitySettings.vSyncCount}, anisotropic {QualitySettings.anisotropicFiltering}, masterTextureLimit {QualitySettings.masterTextureLimit}",
                $"urp: {urp.name}, renderScale {urp.renderScale}, HDR {urp.supportsHDR}, grading {urp.colorGradingMode}",
                $"camera: {s_scene.m_cameraData.antialiasing} {s_scene.m_cameraData.antialiasingQuality}; light shadows: {s_scene.m_light.shadows}; SSAO active: {s_scene.m_ssaoFeature.isActive}",
                $"targetFrameRate: {Application.targetFrameRate}; runInBackground: {Application.runInBackground}",
                $"mixer: Master {fMaster} dB, Music {fMusic} dB, SFX {fSfx} dB",
                $"cursor: {Cursor.lockState}, visible {Cursor.visible}",
                $"stationary casting: {GenericAbilityStateBase<EntityAbilityHandler>.s_bStationaryCasting}, MK {GenericAbilityStateBase<EntityAbilityHandler>.s_bStationaryCastingMK}; keyboard movement: {RewiredControllerManager.s_bKeyboardMovementEnabled}; double-click move: {PlayerEntityInputHandler.s_bEnableDoubleClickMoveToggle}",
                $"dead zones: {PlayerEntityInputHandler.s_fMovementInputDeadZoneJoystick}/{PlayerEntityInputHandler.s_fLookDirectionInputDeadZoneJoystick}; rumble: {ControllerRumble.s_fRumbleMultiplier}",
                $"targeting P1: override {PlayerTargetingTrigger.s_bOverrideTargetingSettingsP1} {strTargeting(PlayerTargetingTrigger.s_targetingSettingsP1)}; P2: override {PlayerTargetingTrigger.s_bOverrideTargetingSettingsP2} {strTargeting(PlayerTargetingTrigger.s_targetingSettingsP2)}",
                $"dialogue interval: {DialogueScrollSpeedSettingPreset.fShowNextCharacterInterval}; centre HUD: {GameplaySettingsMenu.bUltraWideCenterHud}, HUD width {s_scene.m_rtHud.rect.width}",
                $"locale: {LocalizationSettings.SelectedLocale.Identifier.Code}",
                $"settings file: " + (File.Exists(strSettingsPath) ? Environment.NewLine + File.ReadAllText(strSettingsPath) : "none"));
        }
    }
}
