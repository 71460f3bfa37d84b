namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// The game's art and prefabs by asset name.
    /// </summary>
    public interface IAssetProvider
    {
        T ProvideResourceByName<T>(string name) where T : UnityEngine.Object;

        void UnloadResource(string name);
    }
}
