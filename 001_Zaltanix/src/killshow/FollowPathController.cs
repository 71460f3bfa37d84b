/*
 * Ties an entity to a path model held by the PathfindingSystem: SetModel creates it, RemoveModel
 * deletes it from the system, and UnsetModel only clears the model's back reference.
 */
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Links an entity to the path it follows.
    /// </summary>
    public class FollowPathController : Controller
    {
        [Inject]
        public PathfindingSystem followPathSystem { get; private set; }

        public FollowPathModel model { get; private set; }

        public override void SetModel(int id)
        {
            model = followPathSystem.CreateModel(this, id);
        }

        public override void RemoveModel()
        {
            if (model != null)
            {
                followPathSystem.RemoveModel(model.id);
                model = null;
            }
        }

        public override void UnsetModel()
        {
            // The null check lets either removal run twice, or after the other, without a second
            // call into the model or system.
            if (model != null)
            {
                model.controller = null;
                model = null;
            }
        }
    }
}
