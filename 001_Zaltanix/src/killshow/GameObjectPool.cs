using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The battle's objects by prefab name (projectiles, effects, characters, pickups...): an
    /// object given back waits under the pool, inactive, until the same prefab is asked for again;
    /// otherwise a new copy is made from the prefab in Resources and injected. An object of the
    /// scene given back is switched off.
    /// </summary>
    public class GameObjectPool : MonoBehaviour
    {
        public static GameObjectPool instance { get; private set; }

        [Inject]
        private DiContainer _container;

        private readonly Dictionary<string, Stack<GameObject>> _freeObjects = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<GameObject, string> _prefabNames = new Dictionary<GameObject, string>();

        protected virtual void Awake()
        {
            instance = this;
        }

        public GameObject getObject(string prefabName, bool active = true)
        {
            GameObject go = null;
            Stack<GameObject> free;
            if (_freeObjects.TryGetValue(prefabName, out free))
            {
                while (go == null && free.Count > 0)
                {
                    go = free.Pop();
                }
            }
            if (go == null)
            {
                var prefab = Resources.Load<GameObject>(prefabName);
                if (prefab == null)
                {
                    Debug.LogError("GameObjectPool: no prefab " + prefabName);
                    return null;
                }
                go = Instantiate(prefab);
                go.name = prefabName;
                _prefabNames[go] = prefabName;
                _container.InjectGameObject(go);
            }
            go.transform.SetParent(GetParent(), false);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Gives the object back after delay seconds; resetParent puts it under the pool.
        /// </summary>
        public void unloadObject(GameObject go, bool resetParent = true, float delay = 0f)
        {
            if (delay > 0f)
            {
                StartCoroutine(UnloadLater(go, resetParent, delay));
                return;
            }
            string prefabName;
            if (go == null)
            {
                return;
            }
            go.SetActive(false);
            // An object of the scene's own (a map's obstacle) only goes off.
            if (!_prefabNames.TryGetValue(go, out prefabName))
            {
                return;
            }
            if (resetParent)
            {
                go.transform.SetParent(transform, false);
            }
            Stack<GameObject> free;
            if (!_freeObjects.TryGetValue(prefabName, out free))
            {
                free = _freeObjects[prefabName] = new Stack<GameObject>();
            }
            if (!free.Contains(go))
            {
                free.Push(go);
            }
        }

        /// <summary>
        /// Where the objects taken from the pool go.
        /// </summary>
        protected virtual Transform GetParent()
        {
            return null;
        }

        private IEnumerator UnloadLater(GameObject go, bool resetParent, float delay)
        {
            yield return new WaitForSeconds(delay);
            unloadObject(go, resetParent);
        }
    }
}
