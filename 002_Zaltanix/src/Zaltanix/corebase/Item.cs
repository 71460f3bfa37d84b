/*
 * Joins an item's template with the player's data for it, both set by Init; every property reads
 * Data, so Init must run before any of them.
 */
namespace zaltanix.corebase
{
    public class Item
    {
        public ItemStaticModel Template { get; private set; }
        public ItemDynamicModel Data { get; private set; }

        /// <summary>
        /// Init only stores both references, so later changes to data show through the properties.
        /// </summary>
        public void Init(ItemStaticModel template, ItemDynamicModel data)
        {
            Template = template;
            Data = data;
        }

        public string Id
        {
            get { return Data.id; }
        }

        public string TemplateId
        {
            get { return Data.templateId; }
        }

        public int Quantity
        {
            get { return Data.quantity; }
        }

        public int Level
        {
            get { return Data.level; }
        }
    }
}
