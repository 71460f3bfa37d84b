namespace zaltanix.corebase
{
    public class ChestStaticModel
    {
        public string id;
    }
}
