namespace zaltanix.killshow
{
    /// <summary>
    /// Keeps an entity's network samples while enabled: what its PhotonView writes and reads.
    /// </summary>
    public abstract class PhotonViewSyncObserver : Photon.MonoBehaviour
    {
        public bool isEnabled { get; protected set; }

        public abstract void Enable();

        public abstract void Disable();
    }
}
