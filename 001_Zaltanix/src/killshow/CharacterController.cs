/*
 * Scene component binding a CharacterModel to its object. SetModel finds the model; Init links it
 * to the EntityController from EntityReferences, sets the minimap icon, takes a mesh prefab from
 * GameObjectPool and registers this controller in CharacterSystem's two lookups. RemoveModel and
 * UnsetModel both run FreeResources, which returns the mesh, disposes subscriptions and drops
 * those registrations. Remove also deletes the model from CharacterSystem, while Unset keeps it
 * and only detaches this controller.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using System;
using Zaltanix.Core.Game.AssetsProviders;
using FMODUnity;

namespace zaltanix.killshow
{
    public class CharacterController : Controller
    {
        [Inject]
        private CharacterSystem _characterSystem;

        [Inject]
        private EntitySystem _entitySystem;

        [Inject]
        private IAssetProvider _assetProvider;

        public GameObject playerTexture;
        public PhotonView photonView;
        public StudioListener FMODListener;

        /// <summary>
        /// Disposed and emptied in FreeResources.
        /// </summary>
        private List<IDisposable> _subscriptions = new List<IDisposable>();

        public CharacterModel model { get; set; }
        public Transform cachedTransform { get; private set; }
        public EntityHudWidget entityHudWidget { get; private set; }
        public EntityController entityController { get; private set; }

        public void SetEntityWidget(EntityHudWidget newEntityWidget)
        {
            entityHudWidget = newEntityWidget;
        }

        /// <summary>
        /// A model already assigned is kept and the id is ignored; Init runs either way.
        /// </summary>
        public override void SetModel(int id)
        {
            if (model == null)
            {
                model = _characterSystem.GetModel(id);
            }

            Init();
        }

        public override void RemoveModel()
        {
            if (model != null)
            {
                // FreeResources reads the ids of model and model.entityModel, so it must run
                // before model is set to null.
                FreeResources();
                _characterSystem.RemoveModel(model.id);
                model = null;
            }
        }

        public override void UnsetModel()
        {
            if (model != null)
            {
                FreeResources();
                // Clears the model's back-reference; the model itself stays in CharacterSystem.
                model.controller = null;
                model = null;
            }
        }

        private void Init()
        {
            // Resolved once: the parent transform when there is one, otherwise this object's own.
            if (cachedTransform == null)
            {
                if (transform.parent != null)
                {
                    cachedTransform = transform.parent;
                }
                else
                {
                    cachedTransform = transform;
                }
            }

            //Get the entity controller from the references
            if (entityController == null)
            {
                entityController = GetComponent<EntityReferences>().entityController;
            }

            //Set the UI minimap icon
            Sprite minimapResource = _assetProvider.ProvideResourceByName<Sprite>(model.staticModel.icon + "_minimap");
            entityController.minimapIcon.sprite = minimapResource;

            // The entity model comes from the entity controller and is stored on the character
            // model, which also points back to this controller.
            EntityModel entityModel = entityController.model;
            model.entityModel = entityModel;
            model.controller = this;

            //Get or create the meshctroller prefab from pool
            string prefabName = model.staticModel.view;
            // Shop entities use the High variant; for example, view Knight loads KnightHigh.
            if (model.entityModel.isShopEntity)
            {
                prefabName += "High";
            }
            GameObject meshControllerGO = GameObjectPool.instance.getObject(prefabName, true);
            MeshController meshController = meshControllerGO.GetComponent<MeshController>();

            entityController.SetMeshController(meshController);

            // Registered under both the model id and the entity's room player id; FreeResources
            // removes both entries.
            _characterSystem.characterFromId.Add(model.id, this);
            _characterSystem.characterFromRoomPlayerId.Add(model.entityModel.roomPlayerId, this);
        }

        /// <summary>
        /// Undoes Init: the mesh's animation trigger is cleared, the mesh goes back to the pool,
        /// and the entity controller's mesh reference is set to null.
        /// </summary>
        private void FreeResources()
        {
            //Return the mesh controller to the pool
            MeshController meshController = entityController.meshController;
            if (meshController.animationTrigger != null)
            {
                meshController.animationTrigger.Clear();
            }
            GameObjectPool.instance.unloadObject(meshController.gameObject, true, 0f);
            entityController.SetMeshController(null);

            //We should clear all the subscriptions
            for(int i = 0; i < _subscriptions.Count; i ++)
            {
                _subscriptions[i].Dispose();
            }
            _subscriptions.Clear();

            _characterSystem.characterFromId.Remove(model.id);
            _characterSystem.characterFromRoomPlayerId.Remove(model.entityModel.roomPlayerId);

            entityHudWidget = null;

            model.entityModel = null;
        }

        /// <summary>
        /// Turns the FMOD StudioListener on or off by activating or deactivating its GameObject.
        /// </summary>
        public void EnableAudioListener()
        {
            FMODListener.gameObject.SetActive(true);
        }

        public void DisableAudioListener()
        {
            FMODListener.gameObject.SetActive(false);
        }
    }
}
