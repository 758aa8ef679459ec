// Stand-in for ReIconed: host surface registering a glyph sprite per controller type and element.
using System;
using Rewired;
using UnityEngine;

namespace NullSave
{
    public static class ReIconedHost
    {
        public static void Reset() => ReIconed.s_dicSprites.Clear();

        // By element name as Rewired names it, e.g. "W", "Left Mouse Button", "A".
        public static void RegisterSprite(ControllerType _eControllerType, string _strElementName, Sprite _sprite)
        {
            ControllerElementIdentifier element = ReInput.GetElement(_eControllerType, _strElementName)
                ?? throw new ArgumentException($"ReIconed: no {_eControllerType} element '{_strElementName}'");
            ReIconed.s_dicSprites[(_eControllerType, element.id)] = _sprite;
        }
    }
}
