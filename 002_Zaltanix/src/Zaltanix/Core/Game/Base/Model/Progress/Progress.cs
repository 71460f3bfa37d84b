/*
 * Wraps the dynamic data of one progress record, fixed at construction.
 */
namespace Zaltanix.Core.Game.Base.Model.Progress
{
    public class Progress
    {
        public Progress(ProgressDynamicModel data)
        {
            Data = data;
        }

        public ProgressDynamicModel Data { get; private set; }
    }
}
