/*
 * ScriptableObject asset holding the number of seconds a ranking stays fresh; it is set in the
 * inspector and read-only to code.
 */
namespace zaltanix.ranking
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "RankingSettings", menuName = "Zaltanix/Ranking Settings")]
    public class RankingSettings : ScriptableObject
    {
        [SerializeField]
        protected float _expirationDuration = (60 * 30); // Thirty minutes
    
    
        public float expirationDuration
        {
            get{return _expirationDuration;}
        }
    }
}
