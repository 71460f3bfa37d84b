/*
 * Serializable record that groups the spawn points, parent and start and end path transforms for
 * one drone spawner type.
 */
using UnityEngine;
using System.Collections.Generic;
using zaltanix.killshow.sound;
using zaltanix.killshow.actions;

[System.Serializable]
public class SpawnersTutorial
{
    public TYPE_SPAWN_DRONES typeSpawner;
    public List<Transform> spawns;
    public Transform parent;
    public Transform endPath;
    public Transform startPath;
}
