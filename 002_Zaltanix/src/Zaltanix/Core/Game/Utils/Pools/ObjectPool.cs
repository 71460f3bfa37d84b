/*
 * Keeps a list of reusable instances of a prefab, each tagged with a used flag. Initialize resets
 * any serialized elements to inactive at the pooled position and parent, then clones the prefab
 * until the list holds initialElements. Provide hands out the first unused element and clones a
 * new one through Expand when every element is in use. Free and FreeAll hand objects back,
 * Unregister removes and destroys one, and Dispose destroys them all. Clones get their
 * dependencies from the injected Zenject container, so that container must be injected before
 * Expand runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Core.Game.Utils.Pools
{
    public class ObjectPool : MonoBehaviour, IInitializable, IDisposable
    {
        [Header("Parameters")]
        public Vector3 pooledPosition;
        public int initialElements;
        public bool reparentOnFree = true;
        [Header("References")]
        public Transform pooledParent;

        [Header("Resources")]
        public GameObject prefab;

        public List<PoolElement> pooledElements;

        [Inject]
        private DiContainer _container;
        private bool _isInitialized;


        public void Initialize()
        {
            // Repeated Initialize calls do nothing, so elements are not reset or cloned twice.
            if (_isInitialized)
                return;
            
            _isInitialized = true;
            foreach(PoolElement element in pooledElements)
            {
                element.IsUsed = false;
                element.SceneObject.SetActive(false);
                element.SceneObject.transform.position = pooledPosition;
                element.SceneObject.transform.SetParent(pooledParent);
            }

            // For example, initialElements 5 with 2 serialized elements clones 3; a larger
            // serialized list gives a negative amount, which clones none.
            var amount = initialElements - pooledElements.Count;
            Expand(amount);
        }
        private bool Register(GameObject obj)
        {
            // The new element is appended last, and Expand relies on that order.
            PoolElement element = new PoolElement{SceneObject = obj, IsUsed = false};
            obj.transform.position = pooledPosition;
            obj.transform.SetParent(pooledParent);
            obj.SetActive(false);
            pooledElements.Add(element);
            return true;
        }

        public bool Unregister(GameObject obj)
        {
            // Only the first match is removed. Returning right after Remove avoids going on over
            // the changed list, and an object not in the pool gives false.
            for (int i = 0; i < pooledElements.Count; i++)
            {
                var element = pooledElements[i];
                if (element.SceneObject == obj)
                {
                    pooledElements.Remove(element);
                    Destroy(obj.gameObject);
                    return true;
                }
            }

            return false;
        }

        public GameObject Provide()
        {
            // Elements are searched in list order, so earlier entries are reused first.
            var found = FindFree();

            //If not found expand the pool
            if (found == null)
            {
                var obj = Expand();
                // Expand appended the clone last, so this linear search finds its new element.
                found = Find(obj);
            }

            //Set found is Used
            found.IsUsed = true;

            //Active found object
            found.SceneObject.SetActive(true);

            //Return found object
            return found.SceneObject;
        }

        private GameObject Expand()
        {
            var clone = Instantiate(prefab, pooledParent);
            // Dependencies are injected into the clone's components before it is registered as
            // free.
            _container.InjectGameObject(clone);
            clone.transform.position = pooledPosition;
            clone.SetActive(false);
            Register(clone);
            // Register appended the clone, so the last element is the one just made.
            return pooledElements[pooledElements.Count - 1].SceneObject;
        }
        private void Expand(int amount)
        {
            for (int i = 0; i < amount; i++)
                Expand();
        }

        public bool Free(GameObject obj)
        {
            // Objects that are not in the pool give false; freeing one that is already free
            // repeats the reset.
            var pooled = Find(obj);
            if (pooled == null)
                return false;
            
            pooled.IsUsed = false;
            // With reparentOnFree off, the object keeps its current parent and position and is
            // only deactivated.
            if (reparentOnFree)
            {
                pooled.SceneObject.transform.SetParent(pooledParent);
                pooled.SceneObject.transform.position = pooledPosition;
            }
            obj.SetActive(false);

            return true;
        }
        private PoolElement Find(GameObject obj)
        {
            foreach(PoolElement element in pooledElements)
            {
                if (element.SceneObject == obj)
                    return element;
            }

            return null;
        }
        private PoolElement FindFree()
        {
            foreach(PoolElement element in pooledElements)
            {
                if (element.IsUsed == false)
                    return element;
            }

            return null;
        }

        public void FreeAll()
        {
            // Each object is collected first and then freed, including ones that are already free.
            var clone = new List<GameObject>();
            foreach(PoolElement element in pooledElements)
            {
                clone.Add(element.SceneObject);
            }

            foreach(GameObject obj in clone)
            {
                Free(obj);
            }
        }

        public void Dispose()
        {
            // _isInitialized stays true, so Initialize will not refill the pool; a later Provide
            // clones new objects one at a time.
            foreach(PoolElement element in pooledElements)
            {
                element.Dispose();
            }
            pooledElements.Clear();
        }

        [Serializable]
        public class PoolElement : IDisposable
        {
            public GameObject SceneObject;
            public bool IsUsed;

            public void Dispose()
            {
                // Unity's Destroy only removes the object at the end of the frame.
                Destroy(SceneObject);
                IsUsed = false;
            }
        }
    }
}
