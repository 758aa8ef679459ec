/*
 * Rule-level tests grouped by area, using the same script helpers as the job tests: pending and
 * save rules, value mapping for Video, Graphics and Audio, promotion code checks, control mapper
 * behaviour and the per-character movement choice. Several tests call Run more than once on one
 * NewData path, so a later call reads what an earlier one saved. Promotion tests reuse
 * JobTests.PromoDb as their database.
 */
using System.Text.RegularExpressions;
using Xunit;
using static ELLEDEX.Tests.ExampleRun;

namespace ELLEDEX.Tests
{
    /// <summary>
    /// Rules for when a tab counts as pending, and for what save, revert and restore defaults do to
    /// applied values.
    /// </summary>
    public class PendingAndSaveRules
    {
        [Fact]
        public void TabStaysPendingUntilEveryEditedControlIsUndone()
        {
            // Two controls are edited on the Video tab. Undoing render scale alone keeps the tab
            // pending with the hold-to-save button. Only undoing V-Sync as well clears the marker
            // and brings back the plain save button.
            var run = Run("show settings; slide RenderScale 75; click VSync; slide RenderScale 100; screen; click VSync; screen");
            Assert.Contains("Video_PendingChanges", run["screen"]);
            Assert.Contains("SaveHoldButton_Label", run["screen"]);
            Assert.DoesNotContain("Video_PendingChanges", run["screen#2"]);
            Assert.Contains("SaveButton_Label", run["screen#2"]);
        }

        [Fact]
        public void SaveWithoutEditsLeavesButWritesNothing()
        {
            // With no edits, the plain save button closes the window but neither logs a save nor
            // creates a settings file.
            var run = Run("show settings; click SaveButton; screen; state");
            Assert.DoesNotContain("GAME SETTINGS SAVED", run.Output);
            Assert.DoesNotContain("Video_Title", run["screen"]);
            Assert.Contains("settings file: none", run["state"]);
        }

        [Fact]
        public void RevertButtonUndoesTheActiveTabAndStaysOpen()
        {
            // Revert undoes the unsaved V-Sync click on the active tab and re-applies vSyncCount
            // 1. The window stays open, now showing the leave button.
            var run = Run("show settings; click VSync; click RevertButton; screen; state");
            Assert.Contains("VSync: [on]", run["screen"]);
            Assert.Contains("LeaveButton_Label", run["screen"]);
            Assert.Contains("vSyncCount 1,", run["state"]);
        }

        [Fact]
        public void RestoreDefaultsResetsOnlyTheActiveTabToDefaultsFromBeforeStoredValues()
        {
            // One Controller value and one Video value are stored. Restoring defaults on the
            // Controller tab sets the dead zone back to 0.2 as a pending edit. The stored V-Sync
            // off belongs to another tab, so it stays applied as vSyncCount 0.
            var run = Run("show settings; click Tab_Controller; click RestoreDefaultsButton; screen; state",
                NewData("""{"Setting_LeftStickDeadZone": 0.4, "Setting_VSync": false}"""));
            Assert.Contains($"LeftStickDeadZone_Label: text=\"LeftStickDeadZone\" {Pending}", run["screen"]);
            Assert.Contains("dead zones: 0.2/0.2", run["state"]);
            Assert.Contains("vSyncCount 0,", run["state"]);
        }

        [Fact]
        public void VolumeDefaultStaysMixerStartLevelWhenAVolumeIsStored()
        {
            // A stored music volume of 0.5 shows as -40 dB at start. Restoring Audio defaults
            // gives -10 dB, which is the mixer's level from before the stored value was applied.
            var run = Run("show settings; click Tab_Audio; state; click RestoreDefaultsButton; state", NewData("""{"Setting_MusicVolume": 0.5}"""));
            Assert.Contains("Music -40 dB", run["state"]);
            Assert.Contains("Music -10 dB", run["state#2"]);
        }
    }

    /// <summary>
    /// Rules for how stored or slid values map to presets, resolutions, frame rates, quality levels
    /// and mixer levels.
    /// </summary>
    public class VideoGraphicsAudioRules
    {
        [Fact]
        public void StoredPresetIndexOutOfRangeAppliesNoPreset()
        {
            // Stored dialogue speed index 7 lies outside the preset list. The label reads High,
            // yet the interval stays 0.01, so no preset is applied.
            var run = Run("show settings; click Tab_Gameplay; screen; state", NewData("""{"Setting_DialogueScrollSpeed": 7}"""));
            Assert.Contains("DialogueScrollSpeed_Value: text=\"High\"", run["screen"]);
            Assert.Contains("dialogue interval: 0.01;", run["state"]);
        }

        [Fact]
        public void ResolutionListDropsRepeatedSizesAndStartsAtTheCurrentOne()
        {
            var run = Run("show settings; screen; slide ScreenResolution 3; screen");
            // The resolution slider spans 0..3 and starts at index 1, which shows the current
            // 1920x1080. Index 3 is 2560x1440.
            Assert.Matches(@"ScreenResolution: value=1 \(0..3\)\n(.*\n)?\s*ScreenResolution_Value: text=""1920x1080""", run["screen"]);
            Assert.Contains("ScreenResolution_Value: text=\"2560x1440\"", run["screen#2"]);
        }

        /// <summary>
        /// V-Sync is clicked off first so the slider accepts values. Position 241, the top of the
        /// 30..241 range, shows Unlimited and sets targetFrameRate -1, while 240 stays literal.
        /// </summary>
        [Theory]
        [InlineData(241, "-1", "Unlimited")]
        [InlineData(240, "240", "240")]
        public void FrameRateTopPositionMeansUnlimited(int _iPosition, string _strTarget, string _strText)
        {
            var run = Run($"show settings; click VSync; slide FrameRateLimit 60; slide FrameRateLimit {_iPosition}; screen; state");
            Assert.Contains($"FrameRateLimit_Value: text=\"{_strText}\"", run["screen"]);
            Assert.Contains($"targetFrameRate: {_strTarget};", run["state"]);
        }

        [Fact]
        public void StoredShadowPresetsSelectTheirQualityLevelAtStart()
        {
            // Shadow quality 1 with resolution 0 selects quality level 2 at startup, without the
            // settings window being opened.
            var run = Run("state", NewData("""{"Setting_ShadowQuality": 1, "Setting_ShadowResolution": 0}"""));
            Assert.Contains("quality: 2 ShadowsMedium_ResolutionLow,", run["state"]);
        }

        [Fact]
        public void QualityLevelChangeKeepsSavedVSyncAndRenderScale()
        {
            // V-Sync off and render scale 0.5 are saved first. A later shadow quality change
            // switches to level 1 and URP_Low_High, but keeps both saved values.
            var run = Run("show settings; click VSync; slide RenderScale 50; click SaveHoldButton; show settings; click Tab_Graphics; slide ShadowQuality 0; state");
            Assert.Contains("quality: 1 ShadowsLow_ResolutionHigh, vSyncCount 0,", run["state"]);
            Assert.Contains("urp: URP_Low_High, renderScale 0.5,", run["state"]);
        }

        [Fact]
        public void MasterVolumeUsesItsWiderDecibelRange()
        {
            // Master at 0.5 displays 50 and maps to -35 dB, whereas Music at 0.5 maps to -40 dB
            // elsewhere. So Master uses its own decibel range.
            var run = Run("show settings; click Tab_Audio; slide MasterVolume 0.5; screen; state");
            Assert.Contains("MasterVolume_Value: text=\"50\"", run["screen"]);
            Assert.Contains("mixer: Master -35 dB", run["state"]);
        }
    }

    /// <summary>
    /// Rules for checking promotion codes, the input field's placeholder and on-screen keyboard,
    /// and loading of the promotion database.
    /// </summary>
    public class PromotionRules
    {
        [Fact]
        public void UsedCodeReportsAlreadyUnlockedAfterRestartAndKeepsTheText()
        {
            // Both runs share one data path and one promotion database. The first run unlocks the
            // code and stores it. The second run, with the same script, must then get the
            // already-unlocked message, with the typed text left in the field.
            string strData = NewData(), strPromo = NewPromo(JobTests.PromoDb);
            const string c_strCheck = "show settings; click Tab_Promotion; type PromoCodeInput ELLE2024; click CheckCodeButton; frames 400; screen";
            Run(c_strCheck, strData, strPromo);
            var run = Run(c_strCheck, strData, strPromo);
            Assert.Contains("PromoCodeInput: input=\"ELLE2024\"", run["screen"]);
            Assert.Contains("PromoResult: text=\"Code already unlocked\" RGBA(0.302, 0.900, 0.402, 1.000)", run["screen"]);
        }

        [Fact]
        public void UnknownCodeReportsInvalidInRedAndKeepsTheText()
        {
            // An unknown code shows Invalid code in a colour distinct from the unlock colour. The
            // typed text stays in the field and no unlocked list is written.
            var run = Run("show settings; click Tab_Promotion; type PromoCodeInput nope; click CheckCodeButton; frames 400; screen; state",
                _strPromo: NewPromo(JobTests.PromoDb));
            Assert.Contains("PromoCodeInput: input=\"nope\"", run["screen"]);
            Assert.Contains("PromoResult: text=\"Invalid code\" RGBA(0.950, 0.302, 0.302, 1.000)", run["screen"]);
            Assert.DoesNotContain("UnlockedPromotionCodes", run["state"]);
        }

        /// <summary>
        /// Clicking Promotion_Title moves focus off the field. An empty field then shows its
        /// placeholder again, while typed text keeps the placeholder hidden.
        /// </summary>
        [Theory]
        [InlineData("click PromoCodeInput", true)]
        [InlineData("type PromoCodeInput ab", false)]
        public void LeavingTheFieldShowsThePlaceholderOnlyWhenEmpty(string _strEdit, bool _bPlaceholder)
        {
            var run = Run($"show settings; click Tab_Promotion; {_strEdit}; click Promotion_Title; screen");
            Assert.Equal(_bPlaceholder, run["screen"].Contains("PromoCodeInput_Placeholder"));
        }

        /// <summary>
        /// A connected pad that presses A makes the player a joystick player, so clicking the field
        /// opens an on-screen keyboard that takes the typed text. Without the pad, the keyboard
        /// command reports an error, hence errors are allowed.
        /// </summary>
        [Theory]
        [InlineData("pad connect; pad A; ", "PromoCodeInput: input=\"elle2024\"")]
        [InlineData("", "error: no on-screen keyboard open")]
        public void OnlyAJoystickPlayerTypesOnTheOnScreenKeyboard(string _strPad, string _strResult)
        {
            var run = Run($"show settings; click Tab_Promotion; {_strPad}click PromoCodeInput; keyboard elle2024; screen", _bErrorsExpected: true);
            Assert.Contains(_strResult, run.Output);
        }

        [Fact]
        public void HidingThePaneUnloadsTheDatabase()
        {
            // The first check reports the database missing. A repeat check while the pane stays
            // shown does not report it again. After switching to Video and back, it is reported
            // once more, so hiding the pane unloads what was loaded.
            var run = Run("show settings; click Tab_Promotion; type PromoCodeInput ab; click CheckCodeButton; click CheckCodeButton; "
                + "click Tab_Video; click Tab_Promotion; type PromoCodeInput ab; click CheckCodeButton", _strPromo: NewData());
            Assert.Contains("Promotion database not found", run["click CheckCodeButton"]);
            Assert.DoesNotContain("Promotion database not found", run["click CheckCodeButton#2"]);
            Assert.Contains("Promotion database not found", run["click CheckCodeButton#3"]);
        }
    }

    /// <summary>
    /// Rules for rebinding keys, ignored input, cancelling, reverting, leaving and restoring
    /// defaults inside the keyboard mapper.
    /// </summary>
    public class ControlMapperRules
    {
        /// <summary>
        /// The prefix ends with a separator, so tests append their commands to it directly.
        /// </summary>
        const string c_strOpen = "show settings; click Tab_MouseKeyboard; click OpenKeyboardMapperButton; ";

        [Fact]
        public void BindingAnotherActionsKeyTakesItFromThatAction()
        {
            // Pressing Dash's key Left Shift for Attack moves that key over: Attack shows Left
            // Shift, Dash is left with no glyph, and Dash is marked pending as well.
            var run = Run(c_strOpen + "click Attack; key Left Shift; screen");
            Assert.Contains("GlyphText: text=\"Left Shift\"", Glyph(run["screen"], "Attack"));
            Assert.DoesNotContain("Glyph", Glyph(run["screen"], "Dash"));
            Assert.Contains($"text=\"Dash\" {Pending}", run["screen"]);
        }

        [Fact]
        public void PadButtonWhileMappingKeysIsIgnoredWithSoundAndMappingGoesOn()
        {
            // Moving the mouse during assignment is not reported as ignored input. A pad button is
            // ignored with a sound, and the waiting assignment still takes G afterwards.
            var run = Run(c_strOpen + "click Attack; mouse 100 100; pad connect; pad A; key G; screen");
            Assert.DoesNotContain("Ignored input", run["mouse 100 100"]);
            Assert.Contains("[sound] SfxControlMapperIgnoreInput", run["pad A"]);
            Assert.Contains("GlyphText: text=\"G\"", Glyph(run["screen"], "Attack"));
        }

        [Fact]
        public void CancelKeyEndsAssignmentWithoutBinding()
        {
            // Escape closes the assignment prompt, and Attack stays on Space with nothing pending.
            var run = Run(c_strOpen + "click Attack; key Escape; screen");
            Assert.Contains("image=Glyph_Keyboard_Space", Glyph(run["screen"], "Attack"));
            Assert.DoesNotContain("AssignmentPopup_Prompt", run["screen"]);
            Assert.Contains("LeaveButton_Label", run["screen"]);
        }

        [Fact]
        public void RevertGoesBackToTheLastSavedBindings()
        {
            // G is saved for Attack, then a new session binds H and reverts. The binding returns
            // to the saved G rather than the default, and the mapper's pending marker disappears.
            var run = Run(c_strOpen + "click Attack; key G; click SaveHoldButton; show settings; click OpenKeyboardMapperButton; click Attack; key H; click RevertButton; screen");
            Assert.Contains("GlyphText: text=\"G\"", Glyph(run["screen"], "Attack"));
            Assert.DoesNotContain("KeyboardMapper_PendingChanges", run["screen"]);
        }

        [Fact]
        public void LeaveWithMapperOpenOnlyClosesItAndDropsItsEdit()
        {
            // With the mapper open, the leave button closes only the mapper and returns to the
            // Mouse and Keyboard tab. Reopening the mapper shows Attack back on Space.
            var run = Run(c_strOpen + "click Attack; key G; click LeaveHoldButton; screen; click OpenKeyboardMapperButton; screen");
            Assert.Contains("MouseKeyboard_Title", run["screen"]);
            Assert.Contains("LeaveButton_Label", run["screen"]);
            Assert.Contains("image=Glyph_Keyboard_Space", Glyph(run["screen#2"], "Attack"));
        }

        [Fact]
        public void RestoreDefaultsWithMapperOpenResetsOnlyBindings()
        {
            // Cursor confinement is saved, then an unsaved mapper edit is made. Restoring defaults
            // inside the mapper resets Attack to Space, while the cursor stays confined.
            var run = Run("show settings; click Tab_MouseKeyboard; click ConfineCursor; click SaveHoldButton; show settings; "
                + "click OpenKeyboardMapperButton; click Attack; key G; click RestoreDefaultsButton; screen; state");
            Assert.Contains("image=Glyph_Keyboard_Space", Glyph(run["screen"], "Attack"));
            Assert.Contains("cursor: Confined", run["state"]);
        }
    }

    /// <summary>
    /// Rules for when the per-character movement choice is shown, remembered and forgotten.
    /// </summary>
    public class MovementChoiceRules
    {
        [Fact]
        public void ChoiceIsPerCharacterAndCanBeForgotten()
        {
            // Each character's choice is tracked on its own. Finishing it for one character does
            // not hide it for the other, and forgetting one character brings its choice back while
            // the other's stays hidden.
            var run = Run("show movement Elle; click PlayButton; show movement Rix; click PlayButton; forget Elle; show movement Elle; show movement Rix");
            Assert.DoesNotContain("not shown", run["show movement Rix"]);
            Assert.DoesNotContain("not shown", run["show movement Elle#2"]);
            Assert.Contains("movement choice not shown for Rix", run["show movement Rix#2"]);
        }

        [Fact]
        public void ChoiceIsNotShownToAJoystickPlayer()
        {
            // A pad press before the show marks the player as a joystick player, so the choice is
            // skipped.
            var run = Run("pad connect; pad A; show movement Elle");
            Assert.Contains("movement choice not shown for Elle", run["show movement Elle"]);
        }

        [Fact]
        public void ChoiceAndStationaryCastingSurviveARestartOnceSettingsAreSaved()
        {
            string strData = NewData();
            // The choice is finished and the settings are saved with an unrelated V-Sync edit. The
            // next Run on the same data skips the choice and keeps stationary casting off. A third
            // Run that forgets the character shows the choice again.
            Run("show movement Elle; click PlayButton; show settings; click VSync; click SaveHoldButton", strData);
            var run = Run("show movement Elle; state", strData);
            Assert.Contains("movement choice not shown for Elle", run["show movement Elle"]);
            Assert.Contains("stationary casting: False,", run["state"]);
            Assert.DoesNotContain("not shown", Run("forget Elle; show movement Elle", strData)["show movement Elle"]);
        }
    }
}
