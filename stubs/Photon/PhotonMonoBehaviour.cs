// Stand-in for Photon PUN: Photon.MonoBehaviour, a script base that finds the PhotonView of its
// GameObject, or of the nearest parent that has one (a part of an entity on a child object).
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView m_PhotonView;

        public PhotonView photonView
        {
            get
            {
                if (!m_PhotonView)
                {
                    m_PhotonView = GetComponentInParent<PhotonView>();
                }
                return m_PhotonView;
            }
        }
    }
}
