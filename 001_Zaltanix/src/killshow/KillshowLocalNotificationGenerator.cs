/*
 * Builds local push notifications for loot chests from the local player's dynamic model.
 * GenerateNotifications returns the list from GetAllNotifications, which collects the loot entries
 * of GetLootNotifications. That method scans player chests and free chests in two separate passes
 * with the same logic. The first chest found opening yields a notification timed to its
 * server-side finish; if none is opening but chests exist, a reminder is scheduled after a fixed
 * number of minutes. CreateNotification turns a text key and a delay in seconds into a
 * PendingNotification with a localized title and ticker.
 */
using System;
using System.Collections.Generic;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.killshow
{
    public class KillshowLocalNotificationGenerator : localpushnotification.LocalPushNotificationGenerator
    {
        private static int MAX_CHESTS = 4;

        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;

        [Inject] private coreserver.controllers.ServerTimeController _serverTime;

        [Inject] private GameSettings gameSettings;
        /// <summary>
        /// When true, CreateNotification logs each notification's title and delay.
        /// </summary>
        public bool isDebug = false;

        //STATIC KEYS
		public string keyFreeLottArrived = "NA_BOX_FREE_READY";
		/// <summary>
		/// These keys are prefixes; CreateNotification appends _TITLE and _TICKER to look up the
		/// localized strings in the NATIVE table.
		/// </summary>
		public string keyUnlockLootReady = "NA_UNLOCK_READY";
		public string keyUnlockCompleted = "NA_OPEN_READY";

        public string keyFreeUnlockCompleted = "NA_FREE_OPEN_READY";


		public string keyAlmostVictory = "NA_BOX_VICTORY_ALMOST";
        /// <summary>
        /// Delay for reminders and for chests whose finish time has already passed; 5 minutes gives
        /// 300 seconds.
        /// </summary>
        public int minutesToSendUnlockLootReady = 5;

        public override localpushnotification.PendingNotification[] GenerateNotifications()
        {
            return (GetAllNotifications());
        }

        localpushnotification.PendingNotification[] GetAllNotifications()
        {
            List<localpushnotification.PendingNotification> _list = new List<localpushnotification.PendingNotification>();

            #region Loot Boxes

            List<localpushnotification.PendingNotification> lootNotifications = GetLootNotifications();

            _list.AddRange(lootNotifications);

            #endregion

            return _list.ToArray();
        }

        List<localpushnotification.PendingNotification> GetLootNotifications()
        {
            bool isOpeningBox = false;
            int chestsCount = 0;

            List<localpushnotification.PendingNotification> list = new List<localpushnotification.PendingNotification>();

            // Only chests with both a dynamic entry and a warehouse model are counted. The loop
            // breaks on the first opening chest, so chestsCount then covers only the chests seen
            // up to it.
            foreach (var chestId in this._gameDynamicModel.PlayerChests)
            {
                ChestDynamicModel chestDynamicModel = this._gameDynamicModel.GetPlayerChest(chestId);
                if(chestDynamicModel == null)
                    continue;

                ChestModel chestModel = this._gameDynamicModel.chestWarehouse.Find(chestDynamicModel.id);
                if(chestModel == null)
                    continue;

                chestsCount++;

                if(!chestModel.data.isOpening)
                    continue;

                isOpeningBox = true;

                DateTime currentServerTime = _serverTime.GetServerTime();
                TimeSpan endTimeSpan = chestModel.data.finishOpenTime - currentServerTime;

                // A finish time already in the past would give a negative delay, so the reminder
                // delay is used instead. Finishing at 10:30 with server time 10:00 gives 1800
                // seconds; finishing at 9:50 gives 300.
                if(endTimeSpan.TotalSeconds < 0)
                    endTimeSpan = new TimeSpan(0, minutesToSendUnlockLootReady, 0);

                var ret = CreateNotification(keyUnlockCompleted, endTimeSpan.TotalSeconds);
                list.Add(ret);

                break;
            }


            // Player chests exist but none is opening, so keyUnlockLootReady is scheduled after
            // the reminder delay.
            if (!isOpeningBox && chestsCount > 0)
            {
                TimeSpan endTimeSpan = new TimeSpan(0, minutesToSendUnlockLootReady, 0);
                var ret = CreateNotification(keyUnlockLootReady, endTimeSpan.TotalSeconds);
                list.Add(ret);
            }
            
            // The counters are reset so the free-chest pass is judged on its own chests.
            isOpeningBox = false;
            chestsCount = 0;

            foreach (var chestId in this._gameDynamicModel.FreeChests)
            {
                ChestDynamicModel chestDynamicModel = this._gameDynamicModel.GetFreeChest(chestId);
                if (chestDynamicModel == null)
                    continue;

                ChestModel chestModel = this._gameDynamicModel.chestWarehouse.Find(chestDynamicModel.id);
                if (chestModel == null)
                    continue;

                chestsCount++;

                if (!chestModel.data.isOpening)
                    continue;

                isOpeningBox = true;

                DateTime currentServerTime = _serverTime.GetServerTime();
                TimeSpan endTimeSpan = chestModel.data.finishOpenTime - currentServerTime;

                if (endTimeSpan.TotalSeconds < 0)
                    endTimeSpan = new TimeSpan(0, minutesToSendUnlockLootReady, 0);

                // Free chests use keyFreeLottArrived for an opening chest and
                // keyFreeUnlockCompleted for the idle reminder.
                var ret = CreateNotification(keyFreeLottArrived, endTimeSpan.TotalSeconds);
                list.Add(ret);

                break;
            }


            if (!isOpeningBox && chestsCount > 0)
            {
                TimeSpan endTimeSpan = new TimeSpan(0, minutesToSendUnlockLootReady, 0);
                var ret = CreateNotification(keyFreeUnlockCompleted, endTimeSpan.TotalSeconds);
                list.Add(ret);
            }

            return list;
        }

        localpushnotification.PendingNotification CreateNotification(string _key, double _time)
        {
            string appName = gameSettings.APP_NAME;

            var duration = _time;
            var title = Language.Get(_key + "_TITLE", "NATIVE");
            var ticker = Language.Get(_key + "_TICKER", "NATIVE");
            string sound = "LOOT_BOX";

            if (isDebug)
            {
                // Logs the delay as the hours, minutes and seconds parts of the TimeSpan, without
                // any days.
                TimeSpan timeSpan = TimeSpan.FromSeconds(_time);
                UnityEngine.Debug.LogError("NOTIFICATION:  TITLE: " + appName + " SUBTITLE: " + title + " DURATION: " + timeSpan.Hours + " : " + timeSpan.Minutes + " : " + timeSpan.Seconds);
            }

            return new localpushnotification.PendingNotification(appName, title, ticker, sound, duration, -1, false);
        }
    }
}
