/*
 * Keeps one persistent instance that holds optional projectile and explosion name overrides; in
 * Awake any later copy destroys its own object, and the first one survives scene loads.
 */
using UnityEngine;
using Zenject;
using zaltanix.injection;

public class ProjectilePreviewTester : MonoBehaviour {
    public static ProjectilePreviewTester _instance;

    public bool overrideProjectile = false;
    public string currentProjectile;

    public bool overrideExplosion = false;
    public string currentExplosion;

    private void Awake()
    {
        if(_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
            _instance = this;

        DontDestroyOnLoad(gameObject);
    }
}
