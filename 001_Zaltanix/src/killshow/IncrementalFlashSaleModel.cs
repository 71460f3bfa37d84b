/*
 * Pairs a flash sale's template with the player's data for it. Init can swap both in place, and
 * the end date is read from the dynamic model's endTime.
 */
using System;
using Zaltanix.Core.Game.Base.Model.FlashSales;

namespace zaltanix.killshow
{
    /// <summary>
    /// A flash sale of the player: its template with its dynamic data.
    /// </summary>
    public class IncrementalFlashSaleModel
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public IncrementalFlashSaleModel(IncrementalFlashSaleStaticModel staticModel, IncrementalFlashSaleDynamicModel dynamicModel)
        {
            Init(staticModel, dynamicModel);
        }

        public IncrementalFlashSaleStaticModel staticModel { get; private set; }
        public IncrementalFlashSaleDynamicModel dynamicModel { get; private set; }

        public string templateId => dynamicModel.templateId;

        public void Init(IncrementalFlashSaleStaticModel staticModel, IncrementalFlashSaleDynamicModel dynamicModel)
        {
            this.staticModel = staticModel;
            this.dynamicModel = dynamicModel;
        }

        /// <summary>
        /// The sale's end, in UTC.
        /// </summary>
        public DateTime GetEndDate()
        {
            // endTime counts seconds from the UTC epoch, so a value of 3600 lands one hour past
            // it.
            return Epoch.AddSeconds(dynamicModel.endTime);
        }
    }
}
