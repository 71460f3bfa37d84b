/*
 * Declares an empty MonoBehaviour that has no fields or methods.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class MainTutorialResumeActions : MonoBehaviour
    {
        
    }
}
