/*
 * Per-pickup state: its static config and remaining respawn seconds.
 */
namespace zaltanix.killshow
{
    public class PowerUpModel
    {
        public PowerUpStaticModel staticModel;        public float timeToRespawn;    }}
