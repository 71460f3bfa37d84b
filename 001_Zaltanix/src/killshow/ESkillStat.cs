namespace zaltanix.killshow
{
    /// <summary>
    /// Stats that every weapon skill keeps at the same index: Resource, its first stat, is its
    /// ammo (the clip, or the pool a held weapon spends); ReloadDuration the seconds that one
    /// round takes to come back.
    /// </summary>
    public enum ESkillStat
    {
        Resource,
        ReloadDuration
    }
}
