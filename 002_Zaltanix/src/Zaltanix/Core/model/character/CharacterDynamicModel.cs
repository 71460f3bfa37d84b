using Newtonsoft.Json;
using UniRx;

namespace zaltanix.core.model.character
{
    /// <summary>
    /// One character the player owns. Its level and experience are held by reactive properties,
    /// so the screens that show them follow each change.
    /// </summary>
    public class CharacterDynamicModel
    {
        public string id;
        public string templateId;

        [JsonIgnore]
        public readonly ReactiveProperty<int> rxLevel = new ReactiveProperty<int>();
        [JsonIgnore]
        public readonly ReactiveProperty<int> rxXp = new ReactiveProperty<int>();

        public int level
        {
            get { return rxLevel.Value; }
            set { rxLevel.Value = value; }
        }

        public int xp
        {
            get { return rxXp.Value; }
            set { rxXp.Value = value; }
        }
    }
}
