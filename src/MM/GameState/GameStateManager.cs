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
            Loading,
            MainMenu,
            InGame,
            Paused,
        }

        public static GameState eGameState { get; set; } = GameState.Boot;
    }
}
