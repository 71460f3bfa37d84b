/*
 * Holds the scene references for a tutorial map and runs its movement guide. Init turns off the
 * arrow particles, caches their lifetime, the distance and unit direction from the player spawn to
 * the move target and the path root's Y rotation, then hides the path and the target effect.
 * StartMove and EndMove toggle those two objects afterwards. GetSpawners finds the spawner entry
 * for a drone type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using zaltanix.killshow.actions;

public class TutorialMapAssets : MonoBehaviour
{
    public GameObject collidersMain;
    public List<BoxCollider> colliders;

    public GameObject spawnsMain;
    public Transform spawnPlayer;
    public Transform moveTarget;
    public Transform spawnBox;
    public Transform pathRoot;
    public GameObject moveTargetFx;
    public ParticleSystem pathArrowsParticle;

    public List<SpawnersTutorial> spawners;

    public float lifeTimeParticle;
    public float distance;
    public Vector3 direction;
    public float angleY;

    /// <summary>
    /// Linear scan that returns the first entry whose type matches. If two entries share a type,
    /// the later one is never returned; if none matches, the result is null.
    /// </summary>
    public SpawnersTutorial GetSpawners(TYPE_SPAWN_DRONES _type)
    {
        foreach (SpawnersTutorial item in spawners)
        {
            if (item.typeSpawner == _type)
                return item;
        }

        return null;
    }

    public void Init()
    {
        // Emission stays off until StartMove turns it back on.
        pathArrowsParticle.enableEmission = false;

        lifeTimeParticle = pathArrowsParticle.startLifetime;

        distance = Vector3.Distance(spawnPlayer.position, moveTarget.position);
        direction = (moveTarget.position - spawnPlayer.position).normalized;
        angleY = pathRoot.rotation.eulerAngles.y;
        pathRoot.gameObject.SetActive(false);
        moveTargetFx.gameObject.SetActive(false);
    }

    public void StartMove(bool _fxActive = true)
    {
        pathRoot.gameObject.SetActive(true);
        moveTargetFx.gameObject.SetActive(_fxActive);
        pathArrowsParticle.enableEmission = true;
    }

    public void EndMove()
    {
        pathRoot.gameObject.SetActive(false);
        moveTargetFx.gameObject.SetActive(false);
    }
}
