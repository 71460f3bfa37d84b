namespace zaltanix.killshow
{
    /// <summary>
    /// A part of an entity that shows or drives one of its battle models. SetModel links it to the
    /// models of entity id; RemoveModel also drops the models from their systems, UnsetModel only
    /// detaches this controller and keeps them.
    /// </summary>
    public abstract class Controller : Photon.MonoBehaviour
    {
        public abstract void SetModel(int id);

        public abstract void RemoveModel();

        public abstract void UnsetModel();
    }
}
