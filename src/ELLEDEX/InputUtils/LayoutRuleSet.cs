namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// Mouse and keyboard movement layouts; the value is the Rewired layout id plus one.
    /// </summary>
    public enum LayoutRuleSet
    {
        MK_KeyboardMovement = 1,
        MK_LeftMouseMovement = 2,
    }
}
