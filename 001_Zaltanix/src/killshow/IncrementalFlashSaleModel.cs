using System;
using Zaltanix.Core.Game.Base.Model.FlashSales;

namespace zaltanix.killshow
{
    /// <summary>
    /// A flash sale offered to the player, which ends its template's duration after it started.
    /// </summary>
    public class IncrementalFlashSaleModel
    {
        public IncrementalFlashSaleStaticModel staticModel { get; private set; }
        public IncrementalFlashSaleDynamicModel dynamicModel { get; private set; }

        public IncrementalFlashSaleModel(IncrementalFlashSaleStaticModel newStaticModel, IncrementalFlashSaleDynamicModel newDynamicModel)
        {
            Init(newStaticModel, newDynamicModel);
        }

        public string templateId
        {
            get { return dynamicModel.templateId; }
        }

        public void Init(IncrementalFlashSaleStaticModel newStaticModel, IncrementalFlashSaleDynamicModel newDynamicModel)
        {
            staticModel = newStaticModel;
            dynamicModel = newDynamicModel;
        }

        public DateTime GetEndDate()
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(dynamicModel.startTime + staticModel.duration);
        }
    }
}
