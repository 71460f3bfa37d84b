using System.Collections.Generic;

namespace zaltanix.killshow
{
    /// <summary>
    /// The models of one kind in a battle, by id and in the order they were added.
    /// </summary>
    public class ModelManager<T> where T : class, IModelType
    {
        private readonly Dictionary<int, T> _modelsById = new Dictionary<int, T>();

        public List<T> models { get; private set; }

        public ModelManager()
        {
            models = new List<T>();
        }

        /// <summary>
        /// A model with the id of one already kept replaces it.
        /// </summary>
        public void AddModel(T model)
        {
            RemoveModel(model.id);
            _modelsById.Add(model.id, model);
            models.Add(model);
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public T GetModel(int id)
        {
            T model;
            _modelsById.TryGetValue(id, out model);
            return model;
        }

        public void RemoveModel(int id)
        {
            T model;
            if (_modelsById.TryGetValue(id, out model))
            {
                _modelsById.Remove(id);
                models.Remove(model);
            }
        }

        public void Clear()
        {
            _modelsById.Clear();
            models.Clear();
        }
    }
}
