/*
 * Keeps rankings of one model type by id, together with the time each id was last replaced, so
 * callers can check whether a ranking is older than the configured expiration. The rankings
 * property is the JSON entry point: Json.NET sets it with freshly read entries, and each entry
 * resets its id's refresh time. RefreshRanking only issues the server call and reports success or
 * failure.
 */
namespace zaltanix.ranking
{
    using System.Collections.Generic;
    
    using zaltanix.coreserver.calls;
    using zaltanix.coreserver.calls.user;
    using zaltanix.json;
    
    using Newtonsoft.Json;
    
    using UnityEngine;

    using Zenject;

    public class RankingController<TRanking> : IRankingController
        where TRanking : IRankingModel
    {
        [Inject]
        private IJsonSystem _jsonSystem;
        
        [Inject]
        private RankingSettings _rankingSettings;
        
        [Inject]
        private CallFactory _callFactory;

        private Dictionary<string, TRanking> _ranking = new Dictionary<string, TRanking>();
        
        /// <summary>
        /// Time.realtimeSinceStartup of each id's last replacement, in seconds.
        /// </summary>
        private Dictionary<string, float> _lastRankingRefresh = new Dictionary<string, float>();

        /// <summary>
        /// Replace makes Json.NET build a new dictionary and pass it to this setter instead of
        /// filling the getter's instance, so the setter runs on deserialization.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TRanking> rankings
        {
            get{ return _ranking; }
            set
            {
                foreach (var key in value.Keys)
                {
                    // Each incoming key drops its old entry and restarts its expiration clock; ids
                    // absent from the new data keep their entries and times.
                    _ranking.Remove(key);
                    _lastRankingRefresh[key] = Time.realtimeSinceStartup;
                }
                _jsonSystem.PopulateDictionary(_ranking, value);
            }
        }

        public IRankingModel GetRanking(string rankingId)
        {
            TRanking value;
            // A missing id leaves value at the default of TRanking, and that default is returned.
            rankings.TryGetValue(rankingId, out value);
            return value;
        }
        
        public bool IsRankingExpired(string rankingId)
        {
            // A ranking is expired when it was never refreshed or when its age reaches
            // expirationDuration. Example: with 1800 s and a refresh at 100 s, it is fresh at 1000
            // s (age 900) and expired at 1900 s (age 1800).
            if (_lastRankingRefresh.ContainsKey(rankingId) && (Time.realtimeSinceStartup - _lastRankingRefresh[rankingId]) < _rankingSettings.expirationDuration)
            {
                return false;
            }
            return true;
        }
        
        public void RefreshRanking(string rankingId, OnRefreshRanking successCallback, OnRefreshRanking errorCallback)
        {
            CallRefreshRanking user_get = _callFactory.Create<CallRefreshRanking>();
            user_get.Call(
                (CallBase callObject) =>
                {
                    // Either callback may be null and is then skipped.
                    if(successCallback != null)
                    {
                        successCallback();
                    }
                },

                (CallBase callObject) =>
                {
                    if(errorCallback != null)
                    {
                        errorCallback();
                    }
                }
            );
        }
    }
}
