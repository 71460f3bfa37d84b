/*
 * A store of CharacterModel objects that also presents itself as an IWarehouse and IEnumerable of
 * the base Character type. Most Character-typed members just forward to the
 * DataWarehouse<CharacterModel> base, casting with as. Reference resolution links each model's
 * evolution target and its arsenal cards. The arsenal cards come from cardWarehouse, which must be
 * assigned before references are resolved.
 */
using zaltanix.core.model.character;
using zaltanix.corebase;

namespace zaltanix.killshow
{
    public class CharacterWarehouse : DataWarehouse<CharacterModel>,
        Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Character>,
        System.Collections.Generic.IEnumerable<Character>
    {
	    public CardWarehouse cardWarehouse;
	    
        public new System.Collections.Generic.IEnumerable<Character> Find(
            System.Func<Character, bool>             filter)
        {
            // The matches are copied into a new list, so the result does not change if the
            // warehouse changes afterward.
            System.Collections.Generic.List<Character> found = new System.Collections.Generic.List<Character>();
            foreach (Character model in (System.Collections.Generic.IEnumerable<Character>)this)
            {
                if (filter(model))
                    found.Add(model);
            }
            return found;
        }
        public new void Register(string id, Character model)
        {
            // The as cast means a Character that is not a CharacterModel reaches the base as null.
            base.Register(id, model as CharacterModel);
        }

        public new void RegisterAndResolve(string id, Character model)
        {
            base.RegisterAndResolve(id, model as CharacterModel);
        }

        public new bool ResolveReferences(Character model)
        {
            // The call goes through the IWarehouse<CharacterModel> interface so the base's
            // CharacterModel handling runs.
            return ((Zaltanix.Core.Game.Base.Warehouses.IWarehouse<CharacterModel>)this).ResolveReferences(model as CharacterModel);
        }

        protected override bool ResolveReferences(CharacterModel model)
        {
            // Any missing reference sets result to false, but resolution goes on, so links that
            // were found are kept.
            bool result = true;
			string evolutionTargetID = model.Template.evolution_target;

			if (!string.IsNullOrEmpty(evolutionTargetID))
			{
				Character evolutionTarget = this.Find(model.Template.evolution_target);
				if (evolutionTarget == null)
				{
					result = false;
				}
				// EvolutionTarget is assigned even when the lookup failed, so it may be set to
				// null.
				model.EvolutionTarget = evolutionTarget;
			}

			if (model.dynamicModel.arsenal != null)
			{
				for (int index = 0; index < model.dynamicModel.arsenal.Count; index++)
				{
					string cardId = model.dynamicModel.arsenal[index];
					CardModel cardModel = cardWarehouse.Find(cardId);
					if (cardModel == null){
						result = false;
					}else{
						// The Contains check keeps repeated resolution, or a card id listed twice,
						// from adding the same card more than once.
						if(!model.arsenalCards.Contains(cardModel))
							model.arsenalCards.Add(cardModel);
					}
				}
			}

			return result;
        }

        /// <summary>
        /// The explicit Character-typed interface members below forward unchanged to the base
        /// warehouse.
        /// </summary>
        Character Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Character>.Find(string id)
        {
	        return base.Find(id);
        }

        System.Collections.Generic.IEnumerator<Character>
            System.Collections.Generic.IEnumerable<Character>.GetEnumerator()
        {
	        return GetEnumerator() as System.Collections.Generic.IEnumerator<Character>;
        }

        void Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Character>.Unregister(string id)
        {
	        base.Unregister(id);
        }

        void Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Character>.Clear()
        {
	        base.Clear();
        }

        bool Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Character>.ResolveReferences(string id)
        {
	        return base.ResolveReferences(id);
        }

        bool Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Character>.ResolveAllReferences()
        {
	        return base.ResolveAllReferences();
        }

        bool Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Character>.ResolvePending()
        {
	        return base.ResolvePending();
        }

        bool Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Character>.ResolveFailed()
        {
	        return base.ResolveFailed();
        }
    }
}
