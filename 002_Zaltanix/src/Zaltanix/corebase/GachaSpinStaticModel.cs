namespace zaltanix.corebase
{
    public class GachaSpinStaticModel
    {
        public string id;
    }
}
