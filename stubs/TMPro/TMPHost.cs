// Stand-in for TextMeshPro: host surface (typing into an input field).
using UnityEngine;

namespace TMPro
{
    public static class TMPHost
    {
        // Clicks the field (false when it can't be reached or isn't interactable), then types each character.
        public static bool Type(TMP_InputField field, string strText)
        {
            if (!UnityHost.Click(field.gameObject))
            {
                return false;
            }
            foreach (char c in strText)
            {
                if (field.characterLimit > 0 && field.text.Length >= field.characterLimit)
                {
                    break;
                }
                field.text += c;
            }
            return true;
        }
    }
}
