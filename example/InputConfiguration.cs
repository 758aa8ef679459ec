/*
 * Registers the example's input setup with the Rewired and ReIconed hosts: eleven actions, default
 * element maps for keyboard, mouse and joystick in the Default, UI and Assignment categories, two
 * players with their startup maps, and glyph sprites for a few elements. Build resets both hosts
 * and then adds in a fixed order: actions, default maps, players with startup maps, device
 * assignment, sprites. Keyboard and mouse Default maps come in two layouts that share the ability
 * bindings and differ in movement: WASD axes in layout 0, MoveToCursor on the left mouse button in
 * layout 1. All other maps use layout 0.
 */
using NullSave;
using Rewired;
using UnityEngine;
using Actions = RewiredConsts.Actions;
using Category = RewiredConsts.Category;

namespace ELLEDEX.Example
{
    /// <summary>
    /// The Rewired input configuration as the scene's input manager holds it (actions, map
    /// categories, layouts, default and startup maps, players), plus the ReIconed glyphs.
    /// </summary>
    public static class InputConfiguration
    {
        /// <summary>
        /// Layout ids that Scene's remappable movement entries also use. c_iLayoutDefault has the
        /// same value as c_iLayoutKeyboardMovement, so the keyboard UI and Assignment maps sit in
        /// layout 0 as well.
        /// </summary>
        public const int c_iLayoutKeyboardMovement = 0;
        public const int c_iLayoutLeftMouseMovement = 1;
        private const int c_iLayoutDefault = 0;

        public static void Build()
        {
            // Both hosts are reset before any registration, and everything after this point only
            // adds to them.
            RewiredHost.Reset();
            ReIconedHost.Reset();

            // Action ids come from RewiredConsts. The two movement actions are axes, fed by one
            // keyboard key per pole; all the others are buttons.
            RewiredHost.AddAction(Actions.MoveHorizontal, "MoveHorizontal", InputActionType.Axis);
            RewiredHost.AddAction(Actions.MoveVertical, "MoveVertical", InputActionType.Axis);
            RewiredHost.AddAction(Actions.Attack, "Attack", InputActionType.Button);
            RewiredHost.AddAction(Actions.Dash, "Dash", InputActionType.Button);
            RewiredHost.AddAction(Actions.Interact, "Interact", InputActionType.Button);
            RewiredHost.AddAction(Actions.MoveToCursor, "MoveToCursor", InputActionType.Button);
            RewiredHost.AddAction(Actions.UISubmit, "UISubmit", InputActionType.Button);
            RewiredHost.AddAction(Actions.UICancel, "UICancel", InputActionType.Button);
            RewiredHost.AddAction(Actions.UISwitchLeftPrimary, "UISwitchLeftPrimary", InputActionType.Button);
            RewiredHost.AddAction(Actions.UISwitchRightPrimary, "UISwitchRightPrimary", InputActionType.Button);
            RewiredHost.AddAction(Actions.CancelElementAssignment, "CancelElementAssignment", InputActionType.Button);

            // Default maps are added before the players, whose startup maps refer to them by
            // controller type, category and layout.
            BuildKeyboardMouseMaps();
            BuildJoystickMaps();

            // Two players, ids 0 and 1, each get the same nine startup maps: three categories for
            // each of keyboard, mouse and joystick.
            for (int iPlayer = 0; iPlayer < 2; iPlayer++)
            {
                RewiredHost.AddPlayer(iPlayer);

                // Both players keep keyboard and mouse maps (player 1's can be edited); only player 0 owns the devices.
                foreach (ControllerType eType in new[] { ControllerType.Keyboard, ControllerType.Mouse })
                {
                    // Keyboard and mouse start in the keyboard-movement layout; layout 1 is never
                    // added as a startup map for either player.
                    RewiredHost.AddStartupMap(iPlayer, eType, Category.Default, c_iLayoutKeyboardMovement, true);
                    RewiredHost.AddStartupMap(iPlayer, eType, Category.UI, c_iLayoutDefault, true);
                    // Assignment maps are registered with false, where Default and UI maps pass
                    // true.
                    RewiredHost.AddStartupMap(iPlayer, eType, Category.Assignment, c_iLayoutDefault, false);
                }
                RewiredHost.AddStartupMap(iPlayer, ControllerType.Joystick, Category.Default, c_iLayoutDefault, true);
                RewiredHost.AddStartupMap(iPlayer, ControllerType.Joystick, Category.UI, c_iLayoutDefault, true);
                RewiredHost.AddStartupMap(iPlayer, ControllerType.Joystick, Category.Assignment, c_iLayoutDefault, false);
            }
            // Runs after the player loop so that player 0 already exists when the devices are
            // handed to it.
            RewiredHost.AssignKeyboard(0);
            RewiredHost.AssignMouse(0);

            // Sprites for some elements only, so the mapper shows both glyphs and text fallbacks.
            foreach (string strKey in new[] { "W", "A", "S", "D", "Space" })
            {
                // A glyph image showing one of these sprites appears under this name in Program's
                // screen output. For example, W becomes Glyph_Keyboard_W.
                ReIconedHost.RegisterSprite(ControllerType.Keyboard, strKey, new Sprite { name = "Glyph_Keyboard_" + strKey });
            }
            ReIconedHost.RegisterSprite(ControllerType.Mouse, "Left Mouse Button", new Sprite { name = "Glyph_Mouse_Left" });
            foreach (string strButton in new[] { "A", "B", "X", "Y" })
            {
                // Only the face buttons A, B, X and Y get a sprite; LB, RB and Back have none.
                ReIconedHost.RegisterSprite(ControllerType.Joystick, strButton, new Sprite { name = "Glyph_Pad_" + strButton });
            }
        }

        /// <summary>
        /// Layout 0 carries WASD on the two axes plus the abilities. Layout 1 carries the same
        /// abilities plus MoveToCursor on the left mouse button, and has no movement keys.
        /// </summary>
        private static void BuildKeyboardMouseMaps()
        {
            const ControllerType c_eKeyboard = ControllerType.Keyboard;

            // Layout 0: keyboard movement.
            RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.Default, c_iLayoutKeyboardMovement, Actions.MoveHorizontal, "D", Pole.Positive);
            // Each axis takes two keys, one per pole: D drives MoveHorizontal positive and A
            // negative, and W and S do the same for MoveVertical.
            RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.Default, c_iLayoutKeyboardMovement, Actions.MoveHorizontal, "A", Pole.Negative);
            RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.Default, c_iLayoutKeyboardMovement, Actions.MoveVertical, "W", Pole.Positive);
            RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.Default, c_iLayoutKeyboardMovement, Actions.MoveVertical, "S", Pole.Negative);

            // Both layouts: the abilities; layout 1 moves with the left mouse button.
            foreach (int iLayout in new[] { c_iLayoutKeyboardMovement, c_iLayoutLeftMouseMovement })
            {
                // The abilities are bound the same way in both layouts, so switching layout
                // changes only the movement bindings.
                RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.Default, iLayout, Actions.Attack, "Space");
                RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.Default, iLayout, Actions.Dash, "Left Shift");
                RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.Default, iLayout, Actions.Interact, "F");
                // A mouse Default map is added for each layout, even though the mouse has elements
                // only in layout 1.
                RewiredHost.AddDefaultMap(ControllerType.Mouse, Category.Default, iLayout);
            }
            RewiredHost.AddDefaultElementMap(ControllerType.Mouse, Category.Default, c_iLayoutLeftMouseMovement, Actions.MoveToCursor, "Left Mouse Button");

            RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.UI, c_iLayoutDefault, Actions.UISubmit, "Return");
            RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.UI, c_iLayoutDefault, Actions.UICancel, "Escape");
            RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.UI, c_iLayoutDefault, Actions.UISwitchLeftPrimary, "Q");
            RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.UI, c_iLayoutDefault, Actions.UISwitchRightPrimary, "E");
            // The mouse gets empty UI and Assignment maps, so each of these categories has a mouse
            // map next to the keyboard map.
            RewiredHost.AddDefaultMap(ControllerType.Mouse, Category.UI, c_iLayoutDefault);

            // Escape is bound both as UICancel in the UI category and here as
            // CancelElementAssignment in the Assignment category.
            RewiredHost.AddDefaultElementMap(c_eKeyboard, Category.Assignment, c_iLayoutDefault, Actions.CancelElementAssignment, "Escape");
            RewiredHost.AddDefaultMap(ControllerType.Mouse, Category.Assignment, c_iLayoutDefault);
        }

        /// <summary>
        /// Joystick maps all use layout 0 and bind no movement axes. A is Dash in the Default
        /// category and UISubmit in the UI category.
        /// </summary>
        private static void BuildJoystickMaps()
        {
            const ControllerType c_eJoystick = ControllerType.Joystick;

            RewiredHost.AddDefaultElementMap(c_eJoystick, Category.Default, c_iLayoutDefault, Actions.Attack, "X");
            RewiredHost.AddDefaultElementMap(c_eJoystick, Category.Default, c_iLayoutDefault, Actions.Dash, "A");
            RewiredHost.AddDefaultElementMap(c_eJoystick, Category.Default, c_iLayoutDefault, Actions.Interact, "Y");

            RewiredHost.AddDefaultElementMap(c_eJoystick, Category.UI, c_iLayoutDefault, Actions.UISubmit, "A");
            RewiredHost.AddDefaultElementMap(c_eJoystick, Category.UI, c_iLayoutDefault, Actions.UICancel, "B");
            RewiredHost.AddDefaultElementMap(c_eJoystick, Category.UI, c_iLayoutDefault, Actions.UISwitchLeftPrimary, "LB");
            RewiredHost.AddDefaultElementMap(c_eJoystick, Category.UI, c_iLayoutDefault, Actions.UISwitchRightPrimary, "RB");

            // Back cancels an assignment in progress. It is the joystick counterpart of Escape in
            // this category.
            RewiredHost.AddDefaultElementMap(c_eJoystick, Category.Assignment, c_iLayoutDefault, Actions.CancelElementAssignment, "Back");
        }
    }
}
