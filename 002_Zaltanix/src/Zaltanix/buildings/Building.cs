namespace zaltanix.buildings
{
    public class Building
    {
        public BuildingStaticModel Template { get; private set; }
        public BuildingDynamicModel Data { get; private set; }

        public void Init(BuildingStaticModel template, BuildingDynamicModel data)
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

        public int Level
        {
            get { return Data.level; }
        }
    }
}
