namespace MM.GameState
{
    public static class GameStateManager
    {
        /// <summary>
        /// Ordered: every state before MainMenu is start-up.
        /// </summary>
        public enum GameState
        {
            Boot,
            MainMenu,
            Paused,
        }

        public static GameState eGameState { get; set; } = GameState.Boot;
    }
}
