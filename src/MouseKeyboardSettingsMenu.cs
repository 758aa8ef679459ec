using ELLEDEX.Audio;
using ELLEDEX.AbilityStateMachine;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.InputUtils;
using ELLEDEX.SaveLoad;
using System;
using UnityEngine;
using LB_Utility.Singletons;
using DG.Tweening;
using Rewired;

namespace ELLEDEX.UI.Core.GameSettings
{
    /// <summary>
    /// Mouse and keyboard options page, including the key remapping window.
    /// </summary>
    public class MouseKeyboardSettingsMenu : GameSettingsSubMenu
	{
		public static MouseKeyboardSettingsMenu Instance { get; private set; }

		//Windows
		[SerializeField]
		private Canvas m_windowCanvas;
		[SerializeField]
		private ControlMapperUI m_controlMapper;

		[SerializeField]
		private GameSettingToggleControl m_stationaryCastingToggle;
		[SerializeField]
		private GameSettingToggleControl m_keyboardMovementToggle;
		[SerializeField]
		private GameSettingToggleControl m_doubleClickMoveToggle;
		[SerializeField]
		private GameSettingToggleControl m_confineCursorToggle;

		[SerializeField]
		private DOTweenAnimation m_controlMapperButtonAnimation;

		#region Monobehaviour Methods
		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (Instance == this)
			{
				Instance = null;
			}
		}

		protected override void Awake()
		{
			Instance = this;
			base.Awake();
		}
		#endregion

		protected override void InitializeSettingControls()
		{
			InitializeSettingControl(m_stationaryCastingToggle, SetStationaryCasting, GenericAbilityStateBase<EntityAbilityHandler>.s_bStationaryCastingMK);

			InitializeSettingControl(m_keyboardMovementToggle, SetKeyboardMovement, RewiredControllerManager.s_bKeyboardMovementEnabled);
			InitializeSettingControl(m_confineCursorToggle, SetConfineCursor, RewiredControllerManager.eCursorLockMode == CursorLockMode.Confined);
			InitializeSettingControl(m_doubleClickMoveToggle, SetDoubleClickMove, PlayerEntityInputHandler.s_bEnableDoubleClickMoveToggle);

			//Controls
			InitializeControlMapper();
			m_controlMapper.OnHasPendingChangesChanged += OnControlHasPendingChangesChanged;
		}

		private void InitializeControlMapper()
		{
			// Mapper layout 0 is keyboard movement and 1 is mouse movement; the rule set enum is
			// the layout index plus one.
			int iActiveLayout = RewiredControllerManager.s_bKeyboardMovementEnabled ? 0 : 1;
			m_controlMapper.InitializeRemappableActionRows(iActiveLayout);

			//Because Rewired uses a neat trick to loading and unloading the default layout, the glyphs are applied 
			//based on the layout that is currently running. As such, we must first set the active layout to the layout
			//that is not highlighted in the Control Mapper so that the input glyphs and text are set properly.
			int iPreActiveLayout = (iActiveLayout + 1) % 2;
			LayoutRuleSet ruleSetEnum = (LayoutRuleSet)iPreActiveLayout + 1;

			MonoBehaviourSingleton<RewiredControllerManager>.Instance.SetActiveLayout(0, ruleSetEnum);

			//Set properties such as text and glyph combination.
			m_controlMapper.UpdateInputGlyphsOfLayout(iPreActiveLayout);

			//Reset the active layout back to what it was before.
			LayoutRuleSet setBackActiveLayout = (LayoutRuleSet)iActiveLayout + 1;
			// Must be restored, or the player would keep the other movement layout.
			MonoBehaviourSingleton<RewiredControllerManager>.Instance.SetActiveLayout(0, setBackActiveLayout);

			// Drops the changes produced by this setup so they are not treated as user edits.
			m_controlMapper.ClearAllPendingChanges();
		}

		private void SetStationaryCasting(bool _bValue)
		{
			GenericAbilityStateBase<EntityAbilityHandler>.s_bStationaryCastingMK = _bValue;
		}

		private void SetToggleTargetFocus(bool _bValue)
		{
			PlayerCursorController.s_bEnablePressToHardlockMK = _bValue;
		}

		public void SetKeyboardMovementExternal(bool _bValue)
		{
			m_keyboardMovementToggle.Toggle.SetIsOnWithoutNotify(_bValue);
			// A choice made from outside does not count as manually modified.
			SetKeyboardMovement(_bValue, false);
			SaveChanges();
		}

		private void SetKeyboardMovement(bool _bValue)
		{
			SetKeyboardMovement(_bValue, true);
		}

		private void SetKeyboardMovement(bool _bValue, bool _bSetManuallyModified)
		{
			RewiredControllerManager.s_bKeyboardMovementEnabled = _bValue;
			LayoutRuleSet ruleSetEnum = _bValue ? LayoutRuleSet.MK_KeyboardMovement : LayoutRuleSet.MK_LeftMouseMovement;

			//Need to set the active layout immediately to apply it to the player character.
			MonoBehaviourSingleton<RewiredControllerManager>.Instance.SetActiveLayout(0, ruleSetEnum);

			//Update the control mapper.
			if (m_controlMapper.bInitialized)
			{
				//Revert all changes so they don't get applied again.
				m_controlMapper.RevertChanges();

				int iLayoutId = _bValue ? 0 : 1;
				m_controlMapper.UpdateLayout(iLayoutId);
			}

			//Save the value if the game is initialized.
			if (m_bInitializedMenu && _bSetManuallyModified)
			{
				SaveLoadManager.SaveGameSettingValue(MkMovementChoiceMenu.c_strManuallyModifiedMovementSettingKey, true);
			}
		}

		private void SetConfineCursor(bool _bValue)
		{
			RewiredControllerManager.eCursorLockMode = _bValue ? CursorLockMode.Confined : CursorLockMode.None;
		}

		private void SetDoubleClickMove(bool _bValue)
		{
			PlayerEntityInputHandler.s_bEnableDoubleClickMoveToggle = _bValue;
		}

		public void OpenControlMapper()
		{
			// Hidden while the mapper is open; restored through OnHide.
			m_windowCanvas.enabled = false;

			//revert all changes
			RevertChanges();

			//reset layout to current value selected in the Toggle control for keyboard controls
			m_controlMapper.UpdateLayout(RewiredControllerManager.s_bKeyboardMovementEnabled ? 0 : 1);

			m_controlMapper.Show();
			// Subscribed once however often the mapper opens; the handler is removed when this menu
			// hides.
			m_controlMapper.OnHide -= EnableWindowCanvas;
			m_controlMapper.OnHide += EnableWindowCanvas;
		}

		protected override void OnShowInternal()
		{
			base.OnShowInternal();

			//Play the button animation.
			PlayControlMapperButtonAnimation();
		}

		protected override void OnHideInternal()
		{
			m_controlMapper.OnHide -= EnableWindowCanvas;
			m_controlMapper.Hide();
			EnableWindowCanvas();

			base.OnHideInternal();
		}

		private void EnableWindowCanvas()
		{
			m_windowCanvas.enabled = true;
		}

		public override void SaveChanges()
		{
			base.SaveChanges();
			m_controlMapper.SaveChanges();
		}

		public override void RevertChanges()
		{
			base.RevertChanges();
			m_controlMapper.RevertChanges();
		}

		public override void RestoreDefaultValues()
		{
			//Restore defaults for the control mapper if its open.
			if (m_controlMapper.bVisible)
			{
				m_controlMapper.RestoreDefaultValues();
				return;
			}

			if (m_liSettingControls == null)
			{
				return;
			}

			//Skip the keyboard movement setting so it doesn't get reset - it will instead be in its default state when the character is created.
			for (int i = 0; i < m_liSettingControls.Count; ++i)
			{
				IGameSettingControl settingControl = m_liSettingControls[i];
				// Keyboard movement stays as it is; it is chosen per character instead.
				if (settingControl.Equals(m_keyboardMovementToggle))
				{
					continue;
				}

				settingControl.RestoreDefaultValue();
			}
		}

		public override bool bHandleUiInput(Player _reUiPlayer)
		{
			//The control mapper has priority in terms of UI navigation -> it needs to be closed in order for the menu to work again.
			if (m_controlMapper.bVisible && m_controlMapper.bHandleUiInput(_reUiPlayer))
			{
				return true;
			}

			return base.bHandleUiInput(_reUiPlayer);
		}

		private void PlayControlMapperButtonAnimation()
		{
			m_controlMapperButtonAnimation.DORestart();
		}
	}
}
