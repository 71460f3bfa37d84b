namespace zaltanix.corebase
{
    /// <summary>
    /// A prize wheel: a spin wins one of its prizes (an amount of a resource), each with the
    /// chance of its weight among all.
    /// </summary>
    public class GachaSpinStaticModel
    {
        public string id;
        public string[] prizes;
        public int[] amounts;
        public int[] weights;
    }
}
