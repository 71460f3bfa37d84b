// Stand-in for Photon PUN: Photon.MonoBehaviour, a script base that finds the PhotonView of its
// GameObject.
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
                    m_PhotonView = GetComponent<PhotonView>();
                }
                return m_PhotonView;
            }
        }
    }
}
