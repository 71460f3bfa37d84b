namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// The game's art and prefabs by asset name.
    /// </summary>
    public interface IAssetProvider
    {
        T ProvideResourceByName<T>(string name) where T : UnityEngine.Object;

        /// <summary>
        /// keep: whether the provider holds the asset for later calls; cleanType: how long the
        /// caller means it to be kept.
        /// </summary>
        T ProvideResourceByName<T>(string name, bool keep, CleanType cleanType = CleanType.DONT_CLEAN) where T : UnityEngine.Object;

        void UnloadResource(string name);
    }
}
