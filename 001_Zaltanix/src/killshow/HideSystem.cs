using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Whether each living character can be seen: not while it stands in the jungle or is made
    /// invisible, unless it has been forced visible for a while (using a skill that reveals it
    /// keeps it visible skillVisibleDuration seconds).
    /// </summary>
    public class HideSystem
    {
        [Inject]
        private ObstacleSystem _obstacleSystem;

        public float skillVisibleDuration = 1.5f;

        private readonly List<EntityModel> _entities = new List<EntityModel>();

        public void AddEntity(EntityModel entityModel)
        {
            if (!_entities.Contains(entityModel))
            {
                _entities.Add(entityModel);
            }
            Refresh(entityModel);
        }

        public void RemoveEntity(EntityModel entityModel)
        {
            _entities.Remove(entityModel);
            entityModel.isVisible.Value = false;
        }

        public void Clear()
        {
            _entities.Clear();
        }

        public void UpdateSystem()
        {
            for (int i = 0; i < _entities.Count; i++)
            {
                EntityModel entityModel = _entities[i];
                entityModel.forcedVisibleTimeLeft = Mathf.Max(entityModel.forcedVisibleTimeLeft - Time.deltaTime, 0f);
                Refresh(entityModel);
            }
        }

        private void Refresh(EntityModel entityModel)
        {
            if (entityModel.controller == null)
            {
                return;
            }
            bool hidden = entityModel.isForcedInvisible || _obstacleSystem.IsInJungle(entityModel.controller.realEntityTransform.position);
            entityModel.isVisible.Value = !hidden || entityModel.isTimedForcedVisible;
        }
    }
}
