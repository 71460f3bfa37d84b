using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// The cover a character stands in, if any, and the share of damage it keeps off.
    /// </summary>
    public class CoverController : Controller
    {
        public ObstacleController currentCover;
        public float coverPercentage;

        public EntityController entityController;

        public override void SetModel(int id)
        {
            currentCover = null;
            coverPercentage = 0f;
        }

        public override void RemoveModel()
        {
            UnsetModel();
        }

        public override void UnsetModel()
        {
            currentCover = null;
            coverPercentage = 0f;
        }
    }
}
