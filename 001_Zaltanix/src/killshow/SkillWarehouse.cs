/*
 * Stores SkillModel data; its reference resolution accepts every model unchanged.
 */
using UnityEngine;

namespace zaltanix.killshow
{
	public class SkillWarehouse: zaltanix.corebase.DataWarehouse<SkillModel>
	{
		protected override bool ResolveReferences(SkillModel model)
        {
            return true;
        }
	}
}
