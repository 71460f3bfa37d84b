/*
 * Holds a map's scene references (death area, nav mesh layout, terrain obstacles, start colliders)
 * together with a per-game-mode set of spawn points. SetCurrentGameModeId picks the active
 * MapGameModeModel by id through GetGameModeModel and falls back to the first entry when no id
 * matches.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class MapController : MonoBehaviour
    {
        [Header("Map")]
        public GameObject mapObject;

        [Header("Death Area")]
        public Transform deathAreaTransform;
        public Transform deathAreaTarget;
        public Transform deathAreaFxTransform;

        [Header("Nav Mesh")]
        public Vector2 navMeshNodes;
        public Vector3 navMeshOrigin;

        [Header("GameModes")]
        public MapGameModeModel[] gameModes;

        [Header("Terrain")]
        public ObstacleController[] terrainObstacles;
        public GameObject startMatchColliders;

        public string currentGameModeId { get; private set; }
        public MapGameModeModel currentGameModeModel { get; private set; }

        /// <summary>
        /// gameModes must not be empty, because an unknown id falls back to gameModes[0].
        /// currentGameModeId keeps the requested id even when the fallback model is used.
        /// </summary>
        public void SetCurrentGameModeId(string newGameModeId)
        {
            currentGameModeId = newGameModeId;
            currentGameModeModel = GetGameModeModel(currentGameModeId);

            if (currentGameModeModel == null)
            {
                currentGameModeModel = gameModes[0];
                Debug.LogWarning("MapGameModeModel for gameModeId: " + currentGameModeId + " not found, first model used instead");
            }
        }

        /// <summary>
        /// Linear search that returns the first model whose id is exactly equal, or null when none
        /// matches.
        /// </summary>
        public MapGameModeModel GetGameModeModel(string gameModeId)
        {
            for(int i = 0; i < gameModes.Length; i++)
            {
                var gameModeModel = gameModes[i];
                if (gameModeModel.gameModeId == gameModeId)
                    return gameModeModel;
            }

            return null;
        }
    }

    /// <summary>
    /// Serializable so each mode's spawn point sets can be filled in per map in the inspector.
    /// </summary>
    [System.Serializable]
    public class MapGameModeModel
    {
        public string gameModeId;

        public Transform[] healthSpawns;
        public Transform[] ultimateSpawns;
        public Transform[] speedSpawns;
        public Transform[] supplyDropSpawns;
        public TeamSpawnsModel[] teamSpawns;
        public Transform[] deathAreaCenters;
     
    }
}
