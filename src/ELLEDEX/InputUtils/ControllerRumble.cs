namespace ELLEDEX.InputUtils
{
    public static class ControllerRumble
    {
        /// <summary>
        /// Scales every rumble; set by the controller settings.
        /// </summary>
        public static float s_fRumbleMultiplier = 1f;
    }
}
