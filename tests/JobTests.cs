/*
 * End-to-end tests that drive the host example with scripts passed to Run, where each script is a
 * semicolon-separated series of user actions such as show, click, slide, key, mouse, type, frames
 * and screen or state dumps. Each test then asserts on the text those commands printed. Run can
 * also take a data path from NewData, seeded with stored settings JSON, a promotion database path
 * from NewPromo, and a flag set where the script is expected to print error lines. Output is read
 * per command by its script text, with #2 or #3 picking a later repeat of the same command, or
 * whole through Output. Tests that pass one data path to two Run calls check what a restart reads
 * back.
 */
using Xunit;
using static ELLEDEX.Tests.ExampleRun;

namespace ELLEDEX.Tests
{
    /// <summary>
    /// One test per job of JOBS.md (1-18), each through the host example as a user would use it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Promotion database with one entry, shared with PromotionRules. The tests type its code
        /// in lower case here and in upper case there, and both are accepted. The unlock message
        /// shows the entry's title, and the stored list holds the code in upper case.
        /// </summary>
        public const string PromoDb = """[{"Code": "Elle2024", "ContainerTitle": "Golden Chest"}]""";

        [Fact]
        public void OpeningShowsStoredOrDefaultValuesAppliesThemAndLogsThem()
        {
            // Stored values are seeded for two settings only. The regex over the whole Output
            // checks that the startup log lists the stored render scale. The screen shows that
            // stored 60, while V-Sync, which is not stored, shows its default On.
            var run = Run("show settings; screen; state", NewData("""{"Setting_RenderScale": 60, "Setting_MusicVolume": 0.5}"""));
            Assert.Matches(@"GAME SETTINGS INITIALIZED\n(.*\n)*Setting Setting_RenderScale: 60\n", run.Output);
            Assert.Contains("RenderScale: value=60 ", run["screen"]);
            Assert.Contains("VSync_Value: text=\"On\"", run["screen"]);
            // The stored music volume reaches the mixer at startup. The test expects 0.5 to show
            // up as -40 dB on the Music group.
            Assert.Contains("Music -40 dB", run["state"]);
        }

        [Fact]
        public void SwitchingTabShowsItDropsTheLastTabsEditsAndPlaysPageSound()
        {
            // V-Sync is clicked on the Video tab, then E moves to the next tab. The later state
            // shows vSyncCount 1 again, so the unsaved V-Sync edit was dropped when the tab
            // changed.
            var run = Run("show settings; click VSync; key E; screen; state");
            Assert.Contains("[sound] SfxSwitchPage", run["key E"]);
            Assert.Contains("Graphics_Title", run["screen"]);
            Assert.DoesNotContain("Video_Title", run["screen"]);
            Assert.Contains("vSyncCount 1,", run["state"]);
        }

        [Fact]
        public void TabKeysWrapAroundAndPageTogglesSwitchPages()
        {
            // Q from the first tab wraps to the last one, Promotion. On the Controller tab, the
            // second page toggle shows the per-player targeting toggles and hides the first page's
            // stationary casting toggle.
            var run = Run("show settings; key Q; screen; click Tab_Controller; click Controller_PageToggle#2; screen");
            Assert.Contains("Promotion_Title", run["screen"]);
            Assert.Contains("AdvancedTargetingP1: [off]", run["screen#2"]);
            Assert.DoesNotContain("StationaryCasting:", run["screen#2"]);
        }

        [Fact]
        public void EditTintsControlAndTabAndSwapsToHoldButtonsUntilUndone()
        {
            // Render scale is moved off its value and then back to it. The first screen must show
            // the pending tint on label and tab border, the tab's pending marker and the
            // hold-to-save button. The second screen must show none of these and the plain leave
            // button, so pending state follows the value rather than the act of editing.
            var run = Run("show settings; slide RenderScale 75; screen; slide RenderScale 100; screen");
            Assert.All(new[] { $"RenderScale_Label: text=\"RenderScale\" {Pending}", $"Tab_Video_Border: image= {Pending}", "Video_PendingChanges", "SaveHoldButton_Label" },
                _str => Assert.Contains(_str, run["screen"]));
            Assert.DoesNotContain(Pending, run["screen#2"]);
            Assert.Contains("LeaveButton_Label", run["screen#2"]);
        }

        [Fact]
        public void SaveWritesEditsLeavesAndRestartLoadsThem()
        {
            string strData = NewData();
            // The first state is taken after the slide but before saving, and it must still show
            // renderScale 1. So this slider does not touch the pipeline until save. Saving logs,
            // closes the window, applies 0.75 and writes 75 to the settings file.
            var run = Run("show settings; slide RenderScale 75; state; click SaveHoldButton; screen; state", strData);
            Assert.Contains("renderScale 1,", run["state"]);
            Assert.Contains("[log] GAME SETTINGS SAVED", run["click SaveHoldButton"]);
            Assert.DoesNotContain("Video_Title", run["screen"]);
            Assert.Matches(@"renderScale 0\.75,(.*\n)*  ""Setting_RenderScale"": 75,", run["state#2"]);
            // A fresh Run on the same data path reads the file as a restart would, and the slider
            // starts at the saved 75.
            Assert.Contains("RenderScale: value=75 ", Run("show settings; screen", strData)["screen"]);
        }

        [Fact]
        public void LeaveWithoutSavingUndoesEditsAndTheirEffects()
        {
            // Unlike render scale, V-Sync applies as soon as it is clicked, giving vSyncCount 0
            // before leaving. Leaving through the hold button restores 1 and leaves no settings
            // file behind.
            var run = Run("show settings; click VSync; state; click LeaveHoldButton; screen; state");
            Assert.Contains("vSyncCount 0,", run["state"]);
            Assert.DoesNotContain("Video_Title", run["screen"]);
            Assert.Contains("vSyncCount 1,", run["state#2"]);
            Assert.Contains("settings file: none", run["state#2"]);
        }

        [Fact]
        public void RestoreAllDefaultsMakesPendingEditsButKeepsKeyboardMovement()
        {
            // Render scale, keyboard movement and cursor confinement are all stored away from
            // their defaults. Restoring all defaults sets render scale to 100 as a pending edit
            // and frees the cursor, yet keyboard movement keeps its stored false.
            var run = Run("show settings; click RestoreAllDefaultsButton; screen; state",
                NewData("""{"Setting_RenderScale": 60, "Setting_KeyboardMovement": false, "Setting_ConfineCursor": true}"""));
            Assert.Contains("RenderScale: value=100 ", run["screen"]);
            Assert.Contains($"RenderScale_Label: text=\"RenderScale\" {Pending}", run["screen"]);
            Assert.Contains("cursor: None", run["state"]);
            Assert.Contains("keyboard movement: False", run["state"]);
        }

        [Fact]
        public void InfoTooltipShowsAtPointerFollowsItAndHides()
        {
            // The pointer is placed before hovering. At (100, 200) the tooltip opens there with
            // pivot (0, 1). After the pointer moves to (1800, 50), the tooltip follows with pivot
            // (1, 0), so the pivot depends on where the pointer is. Unhovering removes the tooltip
            // from the screen entirely.
            var run = Run("show settings; mouse 100 200; hover VSyncInfo; screen; mouse 1800 50; screen; unhover VSyncInfo; screen");
            Assert.Matches(@"InfoTooltip: at \(100, 200\) pivot \(0, 1\)\n\s*InfoTooltip_Title: text=""V-Sync""", run["screen"]);
            Assert.Contains("InfoTooltip: at (1800, 50) pivot (1, 0)", run["screen#2"]);
            Assert.DoesNotContain("InfoTooltip", run["screen#3"]);
        }

        [Fact]
        public void BugReportLogsEveryCurrentSetting()
        {
            // The bug report runs after an unsaved V-Sync click and lists Setting_VSync as False.
            // So it reports current values rather than stored ones, and it covers settings from
            // other tabs too, such as double-click move.
            var run = Run("show settings; click VSync; bugreport");
            Assert.StartsWith("[log] GAME SETTINGS\n", run["bugreport"]);
            Assert.Contains("Setting Setting_VSync: False", run["bugreport"]);
            Assert.Contains("Setting Setting_DoubleClickMove: False", run["bugreport"]);
        }

        /// <summary>
        /// Each row pairs a Video edit with the screen line expected after saving. Before saving,
        /// the screen stays 1920x1080 in a full-screen window. The third Run on the same data
        /// checks that the saved mode is applied at startup. Resolution index 2 is a 2560x1080 size
        /// that the host reports as ultra-wide.
        /// </summary>
        [Theory]
        [InlineData("click Windowed", "1920x1080 Windowed, ultra-wide False")]
        [InlineData("slide ScreenResolution 2", "2560x1080 FullScreenWindow, ultra-wide True")]
        public void WindowModeOrResolutionAppliesBothOnSave(string _strEdit, string _strScreen)
        {
            string strData = NewData();
            var run = Run($"show settings; {_strEdit}; state; click SaveHoldButton; state", strData);
            Assert.Contains("screen: 1920x1080 FullScreenWindow, ultra-wide False", run["state"]);
            Assert.Contains("screen: " + _strScreen, run["state#2"]);
            Assert.Contains("screen: " + _strScreen, Run("state", strData)["state"]);
        }

        [Fact]
        public void VSyncOffEnablesFrameRateLimitWhichAppliesAtOnce()
        {
            // The first FrameRateLimit slide is refused because V-Sync is still on, which is why
            // errors are allowed. Once V-Sync is clicked off, the same slide succeeds and sets
            // targetFrameRate 60 at once, within the shown 30..241 range.
            var run = Run("show settings; slide FrameRateLimit 60; click VSync; slide FrameRateLimit 60; screen; state", _bErrorsExpected: true);
            // Without a suffix, the key reads the first of the two identical slide commands, the
            // refused one.
            Assert.Contains("error: FrameRateLimit can't be reached", run["slide FrameRateLimit 60"]);
            Assert.Contains("FrameRateLimit: value=60 (30..241)\n", run["screen"]);
            Assert.Contains("vSyncCount 0,", run["state"]);
            Assert.Contains("targetFrameRate: 60;", run["state"]);
        }

        [Fact]
        public void ShadowSlidersSelectOneQualityLevelThenHdrAnisotropicAndTexturesApplyAgain()
        {
            // HDR, anisotropic textures and texture quality are edited before the two shadow
            // sliders select quality level 4 and the URP_High_Low asset. The expected state still
            // shows HDR off, anisotropic disabled and texture limit 2. So these values are
            // re-applied after the level switch rather than taken from the new level.
            var run = Run("show settings; click Tab_Graphics; click HDR; click AnisotropicTextures; slide TextureQuality 0; slide ShadowResolution 0; slide ShadowQuality 2; state");
            Assert.Contains("quality: 4 ShadowsHigh_ResolutionLow, vSyncCount 1, anisotropic Disable, masterTextureLimit 2", run["state"]);
            Assert.Contains("urp: URP_High_Low, renderScale 1, HDR False, grading LowDynamicRange", run["state"]);
        }

        [Fact]
        public void TextureAntiAliasingAndOcclusionApplyAtOnce()
        {
            // Nothing is saved, so each of these edits must take effect on its own. Texture limit
            // becomes 2, camera anti-aliasing becomes None and SSAO turns inactive.
            var run = Run("show settings; click Tab_Graphics; slide TextureQuality 0; slide AntiAliasing 0; click AmbientOcclusion; state");
            Assert.Contains("masterTextureLimit 2", run["state"]);
            Assert.Contains("camera: None Low; light shadows: Soft; SSAO active: False", run["state"]);
        }

        [Fact]
        public void VolumeSliderStartsAtMixerLevelAndSetsItsGroup()
        {
            // With no stored volume, the Music slider starts at 0.875, taken from the mixer's
            // start level. Sliding it to 0.5 sets only the Music group, to -40 dB, while Master
            // and SFX keep 0 dB and -5 dB.
            var run = Run("show settings; click Tab_Audio; screen; slide MusicVolume 0.5; state");
            Assert.Contains("MusicVolume: value=0.875 ", run["screen"]);
            Assert.Contains("mixer: Master 0 dB, Music -40 dB, SFX -5 dB", run["state"]);
        }

        [Fact]
        public void GameplaySettingsApplyAndCentredHudNarrowsOnlyOnUltraWide()
        {
            // Run in background, dialogue preset 2 and centred HUD all apply before saving, and
            // preset 2 gives a 0.005 interval. The HUD keeps width 1920 at 1920x1080. It narrows
            // to 1880 only after a later save switches to resolution index 2, the ultra-wide size.
            var run = Run("show settings; click Tab_Gameplay; click RunInBackground; slide DialogueScrollSpeed 2; click CenterHud; state; "
                + "click SaveHoldButton; show settings; click Tab_Video; slide ScreenResolution 2; click SaveHoldButton; state");
            Assert.Contains("runInBackground: True", run["state"]);
            Assert.Contains("dialogue interval: 0.005; centre HUD: True, HUD width 1920", run["state"]);
            Assert.Contains("HUD width 1880", run["state#2"]);
        }

        [Fact]
        public void ControllerSettingsFeedInputStaticsAndTargetingOfTheirPlayer()
        {
            // The first screen, taken on the second Controller page, lacks RangePrecisionP2 until
            // P2's advanced targeting is switched on, and P1's field stays hidden throughout. The
            // state checks that stationary casting, dead zone and rumble reach the input statics.
            // Only P2's targeting override takes on the 0.8 range precision.
            var run = Run("show settings; click Tab_Controller; click StationaryCasting; slide LeftStickDeadZone 0.3; slide RumbleStrength 0.5; "
                + "click Controller_PageToggle#2; screen; click AdvancedTargetingP2; slide RangePrecisionP2 0.8; screen; state");
            Assert.DoesNotContain("RangePrecisionP2", run["screen"]);
            Assert.Contains("RangePrecisionP2: value=0.8 ", run["screen#2"]);
            Assert.DoesNotContain("RangePrecisionP1", run["screen#2"]);
            Assert.All(new[] { "stationary casting: False,", "dead zones: 0.3/0.2; rumble: 0.5", "P1: override False 0.5/0.5; P2: override True 0.8/0.5" },
                _str => Assert.Contains(_str, run["state"]));
        }

        [Fact]
        public void JoystickMapperHidesSettingsWindowUntilItCloses()
        {
            // Opening the joystick mapper replaces the settings window on screen. The mapper's
            // leave button brings the settings window back with the Controller tab still selected.
            var run = Run("show settings; click Tab_Controller; click OpenJoystickMapperButton; screen; click LeaveButton; screen");
            Assert.Contains("JoystickMapper_Title", run["screen"]);
            Assert.DoesNotContain("Tab_Controller", run["screen"]);
            Assert.Contains("Tab_Controller: [on]", run["screen#2"]);
            Assert.DoesNotContain("JoystickMapper_Title", run["screen#2"]);
        }

        [Fact]
        public void MouseKeyboardTogglesApplyAtOnce()
        {
            // Three Mouse and Keyboard toggles are checked without saving. The state expects a
            // confined cursor, the mouse-and-keyboard stationary casting flag False while the
            // general flag stays True, and double-click move True.
            var run = Run("show settings; click Tab_MouseKeyboard; click StationaryCastingMK; click ConfineCursor; click DoubleClickMove; state");
            Assert.Contains("cursor: Confined", run["state"]);
            Assert.Contains("stationary casting: True, MK False; keyboard movement: True; double-click move: True", run["state"]);
        }

        [Fact]
        public void KeyboardMovementOffSwitchesLayoutsAndIsMarkedAsChangedByHand()
        {
            // Turning keyboard movement off and saving writes MovementSettingModifiedManually to
            // the settings file. In the keyboard mapper, the first row is then dimmed and not
            // interactable. Binding Move To Cursor to the right mouse button shows that name as
            // glyph text.
            var run = Run("show settings; click Tab_MouseKeyboard; click KeyboardMovement; click SaveHoldButton; state; "
                + "show settings; click OpenKeyboardMapperButton; click Move To Cursor; key Right Mouse Button; screen");
            Assert.Matches(@"keyboard movement: False(.*\n)*  ""MovementSettingModifiedManually"": true", run["state"]);
            Assert.Contains("KeyboardMapper_Row(Clone)_0: alpha=0.2 not-interactable", run["screen"]);
            Assert.Contains("GlyphText: text=\"Right Mouse Button\"", Glyph(run["screen"], "Move To Cursor"));
        }

        [Fact]
        public void MapperRowsShowBindingsAndAPressedKeyStaysAfterSaveAndRestart()
        {
            string strData = NewData();
            // The prefix that opens the mapper is reused by a later Run on the same data to check
            // that the binding persists.
            const string c_strOpen = "show settings; click Tab_MouseKeyboard; click OpenKeyboardMapperButton; screen";
            // Default bindings are checked first: Space for Attack shows as an image and Left
            // Shift for Dash as text. Pressing G while Attack waits for a key marks that row
            // pending. After the save, the restart shows G.
            var run = Run(c_strOpen + "; click Attack; key G; screen; click SaveHoldButton", strData);
            Assert.Contains("image=Glyph_Keyboard_Space", Glyph(run["screen"], "Attack"));
            Assert.Contains("GlyphText: text=\"Left Shift\"", Glyph(run["screen"], "Dash"));
            Assert.Contains($"text=\"Attack\" {Pending}", run["screen#2"]);
            Assert.Contains("GlyphText: text=\"G\"", Glyph(Run(c_strOpen, strData)["screen"], "Attack"));
        }

        [Fact]
        public void EditPlayerSwitchesTheMappedPlayer()
        {
            // A single click on the edit-player button switches both the title and the button
            // label to Player 2.
            var run = Run("show settings; click Tab_MouseKeyboard; click OpenKeyboardMapperButton; click KeyboardMapper_EditPlayer; screen");
            Assert.Contains("KeyboardMapper_Title: text=\"Controls - Player 2\"", run["screen"]);
            Assert.Contains("KeyboardMapper_EditPlayer_Label: text=\"Edit Player 2\"", run["screen"]);
        }

        [Fact]
        public void JoystickGridFollowsJoystickConnection()
        {
            // With no joystick, the grid is dimmed and not interactable. Its line disappears once
            // a pad connects and comes back dimmed after the pad disconnects.
            var run = Run("show settings; click Tab_Controller; click OpenJoystickMapperButton; screen; pad connect; screen; pad disconnect; screen");
            Assert.Contains("JoystickMapper_Grid: alpha=0.15 not-interactable", run["screen"]);
            Assert.DoesNotContain("JoystickMapper_Grid", run["screen#2"]);
            Assert.Contains("JoystickMapper_Grid: alpha=0.15 not-interactable", run["screen#3"]);
        }

        [Fact]
        public void NewPromotionCodeUnlocksWithTitleClearsFieldAndIsStored()
        {
            // The code is typed in lower case, and the screen taken right after typing still shows
            // the check button. frames 400 lets the host run before the result is read. By then
            // the field is cleared, the title shows in the unlock colour and the stored list holds
            // the upper-case code.
            var run = Run("show settings; click Tab_Promotion; type PromoCodeInput elle2024; screen; click CheckCodeButton; frames 400; screen; state",
                _strPromo: NewPromo(PromoDb));
            Assert.Contains("CheckCodeButton_Label", run["screen"]);
            Assert.Contains("PromoCodeInput: input=\"\"", run["screen#2"]);
            Assert.Contains("PromoResult: text=\"Unlocked: Golden Chest\" RGBA(0.302, 0.900, 0.402, 1.000)", run["screen#2"]);
            Assert.Matches(@"""UnlockedPromotionCodes"": \[\s*""ELLE2024""", run["state"]);
        }

        [Fact]
        public void MovementChoiceShowsSettingAndPlayRecordsCharacterAndStopsStationaryCasting()
        {
            // A character's movement choice screen starts with keyboard movement selected. Play
            // logs completion and turns stationary casting off. A second show for the same
            // character is then skipped.
            var run = Run("show movement Elle; screen; click PlayButton; state; show movement Elle");
            Assert.Contains("KeyboardMovementChoice: [on]", run["screen"]);
            Assert.Contains("movement choice finished for Elle", run["click PlayButton"]);
            Assert.Contains("stationary casting: False,", run["state"]);
            Assert.Contains("movement choice not shown for Elle", run["show movement Elle#2"]);
        }

        [Fact]
        public void ChoosingMouseMovementSwitchesItThroughTheSettingsAndKeepsStationaryCasting()
        {
            // Picking mouse movement plays the button sound. After Play, keyboard movement is
            // False and both stationary casting flags are True.
            var run = Run("show movement Elle; click MouseMovementChoice; click PlayButton; state");
            Assert.Contains("[sound] SfxButtonPress", run["click MouseMovementChoice"]);
            Assert.Contains("stationary casting: True, MK True; keyboard movement: False", run["state"]);
        }

        [Fact]
        public void ChoosingLanguageChangesTextsAndNumberFormat()
        {
            // Choosing Deutsch relabels the tabs and formats slider values with a decimal comma,
            // so 0.35 reads as 0,35. The locale line confirms de.
            var run = Run("show settings; click Deutsch; click Tab_Controller; slide LeftStickDeadZone 0.35; screen; state");
            Assert.Contains("Tab_Graphics_Label: text=\"Grafik\"", run["screen"]);
            Assert.Contains("LeftStickDeadZone_Value: text=\"0,35\"", run["screen"]);
            Assert.Contains("locale: de", run["state"]);
        }

        [Fact]
        public void LocaleChangedElsewhereMovesTheSelection()
        {
            // The locale is changed without opening the settings window, yet the language toggles
            // still move from English to Deutsch.
            var run = Run("locale de; screen");
            Assert.Contains("English: [off]", run["screen"]);
            Assert.Contains("Deutsch: [on]", run["screen"]);
        }
    }
}
