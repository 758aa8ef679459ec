namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// Which map categories are enabled while the rule set is on top of the stack.
    /// </summary>
    public enum ControllerMapRuleSet
    {
        // Character movement and UI.
        Default,
        // UI navigation only, no character movement.
        AlternativeColumnGridNavigation,
        // Only the assignment category, so just the cancel-assignment action stays readable.
        ColumnMapping,
    }
}
