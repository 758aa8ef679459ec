namespace RewiredConsts
{
    /// <summary>
    /// Action ids of the input configuration (as Rewired's constant export writes them).
    /// </summary>
    public static class Actions
    {
        // Default
        public const int MoveHorizontal = 0;
        public const int MoveVertical = 1;
        public const int Attack = 2;
        public const int Dash = 3;
        public const int Interact = 4;
        public const int MoveToCursor = 5;

        // UI
        public const int UISubmit = 6;
        public const int UICancel = 7;
        public const int UISwitchLeftPrimary = 8;
        public const int UISwitchRightPrimary = 9;

        // Assignment
        public const int CancelElementAssignment = 10;
    }

    /// <summary>
    /// Map category ids of the input configuration.
    /// </summary>
    public static class Category
    {
        public const int Default = 0;
        public const int UI = 1;
        public const int Assignment = 2;
    }
}
