using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The root of a pooled battle entity. SetAllModels links it and each of its controllers to the
    /// models of one entity id; RemoveAllModels undoes that before the object goes back to the pool.
    /// The look of the entity (its mesh) is shown while the local player can see it.
    /// </summary>
    public class EntityController : Photon.MonoBehaviour
    {
        public enum eTeam
        {
            PLAYER,
            ALLY,
            ENEMY
        }

        private const string HUD_WIDGET_PREFAB_NAME = "EntityHudWidget";

        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private EntityHudSystem _entityHudSystem;

        public Collider collider;
        public EntityReferences entityReferences;
        public PhotonViewSyncObserver entityObserver;
        public Image minimapIcon;
        public Transform rootTransform;
        public Transform rotationTransform;
        public Transform realEntityTransform;

        public MeshController meshController;

        private IDisposable _visibleSubscription;

        public EntityModel model { get; private set; }
        public EntityHudWidget entityHudWidget { get; private set; }

        public HealthController healthController
        {
            get { return entityReferences.healthController; }
        }

        /// <summary>
        /// Controllers in the order their models are created: the attack model takes the move and
        /// AI models, the character its entity's.
        /// </summary>
        private IEnumerable<Controller> controllers
        {
            get
            {
                var references = entityReferences;
                Controller[] all =
                {
                    references.moveController, references.aiController, references.healthController,
                    references.attackController, references.sightController, references.followPathController,
                    references.animationController, references.coverController, references.obstacleController,
                    references.characterController
                };
                foreach (Controller controller in all)
                {
                    if (controller != null)
                    {
                        yield return controller;
                    }
                }
            }
        }

        public void SetAllModels(int id)
        {
            model = _entitySystem.GetModel(id);
            model.controller = this;
            foreach (Controller controller in controllers)
            {
                controller.SetModel(id);
            }
            if (entityObserver != null)
            {
                entityObserver.Enable();
            }
            _visibleSubscription = model.isVisible.Subscribe(visible => RefreshView());
        }

        public void RemoveAllModels()
        {
            if (model == null)
            {
                return;
            }
            _visibleSubscription.Dispose();
            if (entityObserver != null)
            {
                entityObserver.Disable();
            }
            if (entityHudWidget != null)
            {
                _entityHudSystem.RemoveEntityHudWidget(entityHudWidget);
                entityHudWidget = null;
            }
            var reversed = new List<Controller>(controllers);
            reversed.Reverse();
            foreach (Controller controller in reversed)
            {
                controller.RemoveModel();
            }
            _entitySystem.RemoveModel(model.id);
            model.controller = null;
            model = null;
        }

        /// <summary>
        /// The mesh is shown under the entity's view transform; null takes it away.
        /// </summary>
        public void SetMeshController(MeshController newMeshController)
        {
            meshController = newMeshController;
            if (meshController != null)
            {
                Transform meshTransform = meshController.transform;
                meshTransform.SetParent(entityReferences.moveController.characterViewTransform);
                meshTransform.localPosition = Vector3.zero;
                meshTransform.localRotation = Quaternion.identity;
                RefreshView();
            }
            if (entityReferences.animationController != null)
            {
                entityReferences.animationController.SetMeshController(meshController);
            }
        }

        public void AddEntityHudWidget()
        {
            entityHudWidget = _entityHudSystem.CreateEntityHudWidget(HUD_WIDGET_PREFAB_NAME, this);
        }

        /// <summary>
        /// Takes part in what the local player sees again, as after a respawn.
        /// </summary>
        public void RegisterRevealer()
        {
            if (entityReferences.sightController != null)
            {
                entityReferences.sightController.sightSystem.AddRevealer(entityReferences.sightController.model);
            }
        }

        public void SetAsOriginalMaterial()
        {
            if (meshController != null)
            {
                meshController.SetOriginalMaterials();
            }
        }

        public void ShowAsVisible()
        {
            model.isVisible.Value = true;
        }

        /// <summary>
        /// The local player's own character, one of its team, or an enemy.
        /// </summary>
        public eTeam GetTeam()
        {
            if (_inputSystem.localCharacter != null && _inputSystem.localCharacter.entityController == this)
            {
                return eTeam.PLAYER;
            }
            return model.isLocalTeam ? eTeam.ALLY : eTeam.ENEMY;
        }

        /// <summary>
        /// The local player's frame is its own; the others take their team's colour.
        /// </summary>
        public static string GetMinimapIconFrameName(eTeam team, int teamId)
        {
            return team == eTeam.PLAYER ? "minimap_frame_player" : "minimap_frame_team" + teamId;
        }

        private void RefreshView()
        {
            if (meshController != null && meshController.viewContainer != null)
            {
                meshController.viewContainer.SetActive(model == null || model.isLocalTeam || model.isVisible.Value);
            }
        }
    }
}
