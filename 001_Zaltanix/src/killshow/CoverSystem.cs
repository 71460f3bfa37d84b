/*
 * Each frame walks every character, finds the cover obstacle under its entity's real position, and
 * stores it with its cover share on the entity's CoverController. The HUD cover icon is toggled
 * only when that obstacle changes. A dead character counts as standing in no cover, so its share
 * drops to 0.
 */
using Zenject;
using zaltanix.killshow.api.static_data.model;

namespace zaltanix.killshow
{
    /// <summary>
    /// Finds, for each living character, the cover obstacle it stands in, which keeps its
    /// cover_percentage of the damage off it, and shows the cover icon on its HUD.
    /// </summary>
    public class CoverSystem
    {
        [Inject]
        private CharacterSystem _characterSystem;
        [Inject]
        private ObstacleSystem _obstacleSystem;
        [Inject]
        private GameStaticModel _gameStaticModel;

        public void UpdateSystem()
        {
            var characters = _characterSystem.modelManager.models;
            for (int i = 0; i < characters.Count; i++)
            {
                EntityModel entityModel = characters[i].entityModel;
                if (entityModel == null || entityModel.controller == null)
                {
                    continue;
                }
                EntityController entity = entityModel.controller;
                CoverController cover = entity.entityReferences.coverController;
                if (cover == null)
                {
                    continue;
                }
                ObstacleController obstacle = entityModel.state.GetActive(EEntityState.Dead)
                    ? null
                    : _obstacleSystem.GetObstacleAt(entity.realEntityTransform.position, eEntityType.COVER);
                // If the cover is unchanged, the static-data lookup and the HUD call are skipped,
                // so ShowCover and HideCover run only on a change; staying in the same obstacle
                // for many frames does nothing.
                if (obstacle == cover.currentCover)
                {
                    continue;
                }
                cover.currentCover = obstacle;
                // The share comes from the obstacle template in static data, keyed by templateId;
                // leaving cover resets it to 0.
                cover.coverPercentage = obstacle != null ? _gameStaticModel.GetObstacle(obstacle.templateId).cover_percentage : 0f;
                if (entity.entityHudWidget != null)
                {
                    if (obstacle != null)
                    {
                        entity.entityHudWidget.healthBar.ShowCover();
                    }
                    else
                    {
                        entity.entityHudWidget.healthBar.HideCover();
                    }
                }
            }
        }
    }
}
