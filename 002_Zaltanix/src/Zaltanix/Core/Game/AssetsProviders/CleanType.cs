namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// How long the caller means an asset to be kept: for good, while its menu or scene is shown,
    /// or only until it is replaced (a burnt sprite).
    /// </summary>
    public enum CleanType
    {
        DONT_CLEAN,
        MENU,
        KeepOnScene,
        BURN_SPRITE
    }
}
