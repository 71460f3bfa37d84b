namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// A pool of one view type for one model type.
    /// </summary>
    public class PooledController<TModel, TView> : GenericPooledController
        where TView : View<TModel>
    {
        public TView Show(TModel model)
        {
            return (TView)base.Show(model);
        }
    }
}
