namespace zaltanix.killshow
{
    /// <summary>
    /// The tokens a quest's reward can give, by the names of its token_reward.
    /// </summary>
    public enum TOKEN_TYPE
    {
        BRL,
        RARE,
        EPIC,
        HERO
    }
}
