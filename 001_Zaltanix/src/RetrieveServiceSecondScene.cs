/*
 * Once Zenject finishes injecting, checks whether a SceneService arrived and reports either
 * outcome through Debug.LogError.
 */
using UnityEngine;
using Zenject;

public class RetrieveServiceSecondScene : MonoBehaviour {
    [Inject]
    SceneService service;

    [Inject]
    void OnInject()
    {
        if(service == null){
            Debug.LogError("No está el servicio");
        }else{
            Debug.LogError("Servicio encontrado");
        }
    }
}
