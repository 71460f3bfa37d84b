namespace zaltanix.killshow
{
    /// <summary>
    /// An effect taken from GameObjectPool, as the marks that skills leave on the map.
    /// </summary>
    public class PooledParticle : Particle
    {
    }
}
