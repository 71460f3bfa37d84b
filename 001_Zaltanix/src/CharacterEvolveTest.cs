/*
 * Empty component: Start and Update have no bodies, so it does nothing.
 */
using UnityEngine;
 using UnityEngine.Networking;
 
 public class CharacterEvolveTest : MonoBehaviour {
   
    
    void Start()
    {
       
    }

    void Update()
    {

    }
}
