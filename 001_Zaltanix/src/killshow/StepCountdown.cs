namespace zaltanix.killshow
{
    /// <summary>
    /// Countdowns of the lobby's step_countdowns that are not named after the step they lead to:
    /// START, the one before the match starts, runs once the room is ready for the match.
    /// </summary>
    public enum StepCountdown
    {
        START = LobbySystem.eLobbyStep.MATCH_READY
    }
}
