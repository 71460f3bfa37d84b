/*
 * Pairs one chest's dynamic data with its static template. Both stay null until Init sets them,
 * and only Init can set them.
 */
namespace zaltanix.corebase
{
    public class ChestModel
    {
        public ChestDynamicModel data { get; private set; }
        public ChestStaticModel template { get; private set; }

        public void Init(ChestDynamicModel data, ChestStaticModel template)
        {
            this.data = data;
            this.template = template;
        }
    }
}
