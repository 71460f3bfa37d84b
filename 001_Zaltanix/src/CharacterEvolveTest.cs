using UnityEngine;
 using UnityEngine.Networking;
 using Zaltanix.Core.Game.Bundles;
 
 /// <summary>
 /// Start and Update are empty, so attaching this component does nothing.
 /// </summary>
 public class CharacterEvolveTest : MonoBehaviour {
   
    
    void Start()
    {
       
    }

    void Update()
    {

    }
}
