// Stand-in for ReIconed: the glyph sprite of a bound controller element.
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace NullSave
{
    [Flags]
    public enum ReIconedModifiers
    {
        IsAxisButton = 1,
        InvertAsNegative = 2,
        InvertAsPositive = 4,
    }

    public class InputMap
    {
        public Sprite unitySprite { get; internal set; }
    }

    public static class ReIconed
    {
        // Sprites per controller type and element identifier id, registered by the host.
        internal static readonly Dictionary<(ControllerType, int), Sprite> s_dicSprites = new Dictionary<(ControllerType, int), Sprite>();

        // The registered sprite of the bound element, or null when there is none (the caller then shows text).
        public static InputMap GetActionInputMap(ActionElementMap _actionElementMap, Player _player, ReIconedModifiers _eModifiers)
        {
            return _actionElementMap?.controllerMap != null
                && s_dicSprites.TryGetValue((_actionElementMap.controllerMap.controllerType, _actionElementMap.elementIdentifierId), out Sprite sprite)
                ? new InputMap { unitySprite = sprite }
                : null;
        }
    }
}
