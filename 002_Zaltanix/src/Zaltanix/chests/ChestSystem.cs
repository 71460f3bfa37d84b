using System;
using zaltanix.corebase;
using zaltanix.coreserver.calls.chests;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.controllers;
using Zenject;

namespace zaltanix.chests
{
    /// <summary>
    /// Opens the player's chests through the server. A chest opens over its template's time once
    /// started, one at a time; it can be opened at once for the premium resource, at a price that
    /// falls with the time left. An opened chest leaves the player's data and gives its prizes; a
    /// free chest stays, ready again at the time the server gives.
    /// </summary>
    public class ChestSystem
    {
        [Inject] private DiContainer _container;
        [Inject] private IGameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
        [Inject] private ServerTimeController _serverTime;

        public string GetOpenInstantlyPriceResource()
        {
            return _gameStaticModel.GetPremiumResourceId();
        }

        /// <summary>
        /// The time an opening chest still needs (never below zero); a chest not opening yet needs
        /// its template's whole time.
        /// </summary>
        public TimeSpan GetOpenTimeLeft(ChestDynamicModel data)
        {
            if (!data.isOpening)
            {
                return TimeSpan.FromSeconds(_gameStaticModel.GetChest(data.templateId).time_to_open);
            }
            TimeSpan left = data.finishOpenTime - _serverTime.GetServerTime();
            return left < TimeSpan.Zero ? TimeSpan.Zero : left;
        }

        /// <summary>
        /// The template's price for its whole time, in the part of that time still left, rounded
        /// up: 10 for a chest of 100 with a tenth of its time left, 0 once it is done.
        /// </summary>
        public int GetOpenInstantlyPriceQuantity(ChestDynamicModel data, out TimeSpan timeLeft)
        {
            ChestStaticModel template = _gameStaticModel.GetChest(data.templateId);
            timeLeft = GetOpenTimeLeft(data);
            return template.time_to_open <= 0 ? 0 : (int)Math.Ceiling(template.open_price * timeLeft.TotalSeconds / template.time_to_open);
        }

        public int GetOpenInstantlyPriceQuantity(ChestModel chest, out TimeSpan timeLeft)
        {
            return GetOpenInstantlyPriceQuantity(chest.data, out timeLeft);
        }

        public void StartOpen(string chestId, Action onSuccess, Action<int> onError)
        {
            Send("StartOpen", chestId, null, call =>
            {
                ChestDynamicModel data = _gameDynamicModel.GetPlayerChest(chestId);
                data.status = call.chest.status;
                data.finish_time = call.chest.finish_time;
                onSuccess();
            }, onError);
        }

        public void FinishOpen(string chestId, string inventoryIndex, Action<GachaPrizesModel[]> onSuccess, Action<int> onError)
        {
            Open("FinishOpen", chestId, inventoryIndex, onSuccess, onError);
        }

        public void OpenInstantly(string chestId, string inventoryIndex, Action<GachaPrizesModel[]> onSuccess, Action<int> onError)
        {
            Open("OpenInstantly", chestId, inventoryIndex, onSuccess, onError);
        }

        public void FinishOpenInstantly(string chestId, string inventoryIndex, Action<GachaPrizesModel[]> onSuccess, Action<int> onError)
        {
            Open("FinishOpenInstantly", chestId, inventoryIndex, onSuccess, onError);
        }

        public void FinishOpenFree(string chestId, Action<GachaPrizesModel[]> onSuccess, Action<int> onError)
        {
            Send("FinishOpenFree", chestId, null, call =>
            {
                _gameDynamicModel.GetFreeChest(chestId).finish_time = call.chest.finish_time;
                onSuccess(call.prizes);
            }, onError);
        }

        private void Open(string action, string chestId, string inventoryIndex, Action<GachaPrizesModel[]> onSuccess, Action<int> onError)
        {
            Send(action, chestId, inventoryIndex, call =>
            {
                _gameDynamicModel.RemovePlayerChest(chestId);
                onSuccess(call.prizes);
            }, onError);
        }

        private void Send(string action, string chestId, string inventoryIndex, Action<CallChest> onSuccess, Action<int> onError)
        {
            var call = _container.Instantiate<CallChest>();
            call.action = action;
            call.chestId = chestId;
            if (inventoryIndex != null)
            {
                call.inventoryIndex = inventoryIndex;
            }
            call.Call(reply => onSuccess(call), reply => onError(reply.errorCode));
        }
    }
}
