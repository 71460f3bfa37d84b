namespace zaltanix.corebase
{
    public class PlayerDynamicModel
    {
        public string id;
    }
}
