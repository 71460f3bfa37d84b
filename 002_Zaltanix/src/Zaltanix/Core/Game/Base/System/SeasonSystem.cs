/*
 * Works out when daily, weekly and monthly seasons start, end and enter or leave their pre-season,
 * and picks a user's season reward from ranking data. Season records come from the injected
 * warehouse. Period boundaries are built from DateTime.UtcNow at UTC midnight and turned into
 * timestamps, while "now" comes from ServerTimeController, so every duration, elapsed and
 * remaining value is the difference between those two sources. Reward selection takes each of the
 * season's rankings from IRankingController and walks the season's rewards in order, testing them
 * by Elo range, position or percentile.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.ranking;
using zaltanix.coreserver.controllers;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using DateTime = System.DateTime;
using UniRx;
using Zenject;

namespace Zaltanix.Core.Game.Base.System
{
    /// <summary>
    /// Initialize is empty, so IInitializable adds no setup; every other method reads the injected
    /// fields on each call and keeps no state of its own.
    /// </summary>
    public class SeasonSystem : IInitializable
    {
        [Inject] private IWarehouse<ISeason> _seasonsWarehouse;
        [Inject] private IRankingController _rankingController;
        [Inject] private ServerTimeController _serverTimeController;

        public void Initialize()
        {
        }

        /// <summary>
        /// Walks the warehouse in its own order and returns the first non-null season that
        /// HasFinished says is still running, or null if there is none. HasFinished only looks at
        /// the period, so all seasons with the same period finish together.
        /// </summary>
        public ISeason GetFirstNotFinishedSeason()
        {
            ISeason season = null;
            foreach (ISeason seasonModel in _seasonsWarehouse)
            {
                if (seasonModel == null) continue;
                if (HasFinished(seasonModel.Id)) continue;

                season = seasonModel;
                break;
            }

            return season;
        }

        /// <summary>
        /// Duration is the period end minus a start that is pushed forward by the pre-season unless
        /// includePreSeason is true. For example, a daily season with a pre-season of 3600 gives
        /// (midnight + 1 day) − (midnight + 3600) when called without the flag. A period outside
        /// the three cases leaves both values at 0 and returns 0, and an unknown id also returns 0.
        /// </summary>
        public int CalculateDuration(string seasonId, bool includePreSeason = false)
        {
            var season = _seasonsWarehouse.Find(seasonId);
            if (season == null) return 0;

            int startTime = 0;
            int endTime = 0;
            
            // The flag is read in reverse: including the pre-season means the start is not
            // shifted, so the span runs from the raw period start.
            int preSeasonDuration = includePreSeason
                ? 0
                : season.PreSeasonDuration;

            switch (season.Period)
            {
                case ESeasonPeriod.DAILY:
                    startTime = CalculateStartTimeForDailySeason(preSeasonDuration);
                    endTime = CalculateEndTimeForDailySeason();
                    break;
                case ESeasonPeriod.WEEKLY:
                    startTime = CalculateStartTimeForWeeklySeason(preSeasonDuration);
                    endTime = CalculateEndTimeForWeeklySeason();
                    break;
                case ESeasonPeriod.MONTHLY:
                    startTime = CalculateStartTimeForMonthlySeason(preSeasonDuration);
                    endTime = CalculateEndTimeForMonthlySeason();
                    break;
            }

            return endTime - startTime;
        }

        /// <summary>
        /// For any of the three known periods the two durations differ only by the start shift, so
        /// this returns season.PreSeasonDuration. It is 0 for an unknown id or period.
        /// </summary>
        public int CalculatePreSeasonDuration(string seasonId)
        {
            int withPreSeason = CalculateDuration(seasonId, includePreSeason: true);
            int withoutPreSeason = CalculateDuration(seasonId);
            return withPreSeason - withoutPreSeason;
        }

        /// <summary>
        /// Elapsed time is the server timestamp minus the start that CalculateDuration uses. It
        /// goes negative before that start, which HasStarted relies on. For an unknown period the
        /// start stays 0, so the result is the whole server timestamp.
        /// </summary>
        public int CalculateSecondsElapsed(string seasonId, bool includePreSeason = false)
        {
            var season = _seasonsWarehouse.Find(seasonId);
            if (season == null) return 0;

            int startTime = 0;

            int preSeasonDuration = includePreSeason
                ? 0
                : season.PreSeasonDuration;

            switch (season.Period)
            {
                case ESeasonPeriod.DAILY:
                    startTime = CalculateStartTimeForDailySeason(preSeasonDuration);
                    break;
                case ESeasonPeriod.WEEKLY:
                    startTime = CalculateStartTimeForWeeklySeason(preSeasonDuration);
                    break;
                case ESeasonPeriod.MONTHLY:
                    startTime = CalculateStartTimeForMonthlySeason(preSeasonDuration);
                    break;
            }

            int elapsed = _serverTimeController.GetServerTimestamp() - startTime;
            return elapsed;
        }

        /// <summary>
        /// Both parts exclude the pre-season, so this measures from the shifted start to the period
        /// end. It goes negative once the server clock passes the end.
        /// </summary>
        public int CalculateSecondsRemaining(string seasonId)
        {
            int duration = CalculateDuration(seasonId);
            int elapsed = CalculateSecondsElapsed(seasonId);
            return duration - elapsed;
        }

        /// <summary>
        /// Measures from the raw period start against the pre-season length. The clamp keeps the
        /// result at 0 once the pre-season is over, instead of going negative.
        /// </summary>
        public int CalculatePreSeasonSecondsRemaining(string seasonId)
        {
            int duration = CalculatePreSeasonDuration(seasonId);
            int elapsed = CalculateSecondsElapsed(seasonId, includePreSeason: true);
            if (elapsed > duration) return 0;

            int remaining = duration - elapsed;
            return remaining;
        }

        /// <summary>
        /// True once server time reaches the period start plus the pre-season, so a season counts
        /// as not started during its pre-season.
        /// </summary>
        public bool HasStarted(string seasonId)
        {
            var season = _seasonsWarehouse.Find(seasonId);
            if (season == null) return false;

            return CalculateSecondsElapsed(seasonId) >= 0;
        }

        /// <summary>
        /// True while the time since the raw period start is still shorter than the pre-season. A
        /// pre-season of 0 therefore never counts as active.
        /// </summary>
        public bool IsPreSeason(string seasonId)
        {
            var season = _seasonsWarehouse.Find(seasonId);
            if (season == null) return false;

            int duration = CalculatePreSeasonDuration(seasonId);
            int elapsed = CalculateSecondsElapsed(seasonId, includePreSeason: true);
            return elapsed < duration;
        }
        
        /// <summary>
        /// The answer depends only on the period and the current time, not on any other data of
        /// this season. An unknown id or an unhandled period returns false.
        /// </summary>
        public bool HasFinished(string seasonId)
        {
            var season = _seasonsWarehouse.Find(seasonId);
            if (season == null) return false;
            
            switch (season.Period)
            {
                case ESeasonPeriod.DAILY:
                    return HasFinishedDailySeason();
                case ESeasonPeriod.WEEKLY:
                    return HasFinishedWeeklySeason();
                case ESeasonPeriod.MONTHLY:
                    return HasFinishedMonthlySeason();
            }

            return false;
        }

        /// <summary>
        /// Lazily yields one SelectReward result for each ranking name on the season, skipping
        /// empty names. Items can be null when no reward matches. Nothing runs until the sequence
        /// is enumerated.
        /// </summary>
        public IEnumerable<ISeasonReward> SelectRewards(string userId, string seasonId)
        {
            ISeason season = _seasonsWarehouse.Find(seasonId);
            if (season == null) yield break;

            for (int i = 0; i < season.RankingsCount; i++)
            {
                string rankingName = season.GetRankingName(i);
                if (string.IsNullOrEmpty(rankingName)) continue;
                yield return SelectReward(userId, rankingName, seasonId);
            }
        }

        /// <summary>
        /// Returns the first reward, in the season's own order, that matches the user in this
        /// ranking. Each reward is tested by only one criterion, chosen by precedence: an Elo range
        /// if either Elo bound is set, otherwise position, otherwise percentage. A reward with none
        /// of these set is never chosen.
        /// </summary>
        public ISeasonReward SelectReward(string userId, string rankingId, string seasonId)
        {
            ISeason season = _seasonsWarehouse.Find(seasonId);
            if (season == null) return null;

            IRankingModel rankingModel = _rankingController.GetRanking(rankingId);
            if (rankingModel == null) return null;

            // The season object itself is enumerated as its list of rewards, so this cast depends
            // on the runtime type also implementing IEnumerable<ISeasonReward>; if it does not,
            // the cast throws.
            foreach (ISeasonReward reward in (IEnumerable<ISeasonReward>) season)
            {
                bool byElo = reward.MinElo > 0 || reward.MaxElo > 0;
                bool byPosition = reward.Position > 0;
                bool byPercentage = reward.Percentage > 0;

                if (byElo)
                {
                    if (IsValidRewardByElo(userId, rankingModel, reward)) return reward;
                }
                else if (byPosition)
                {
                    if (IsValidRewardByPosition(userId, rankingModel, reward)) return reward;
                }
                else if (byPercentage && IsValidRewardByPercentage(userId, rankingModel, reward))
                {
                    return reward;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the user's zero-based index in the ranking and accepts it if it falls within the
        /// top Position entries. For example, Position 3 accepts indices 0–2. A user missing from
        /// the ranking yields false.
        /// </summary>
        private static bool IsValidRewardByPosition(string userId, IRankingModel ranking, ISeasonReward reward)
        {
            for (int i = 0; i < ranking.GetRankingCount(); i++)
            {
                var item = ranking.GetRankingItem(i);
                if (item.id_user != userId) continue;
                
                if (i <= reward.Position - 1) return true;
            }

            return false;
        }

        private static bool IsValidRewardByPercentage(string userId, IRankingModel ranking, ISeasonReward reward)
        {
            for (int i = 0; i < ranking.GetRankingCount(); i++)
            {
                var item = ranking.GetRankingItem(i);
                if (item.id_user != userId) continue;

                // Index 0 maps to 0% and the last index to 100%. For example, index 1 of 5 entries
                // gives 1 / 4 = 25%, which passes a Percentage of 25.
                float ratio = (float) i / (ranking.GetRankingCount() - 1);
                float percentage = ratio * 100;
                if (percentage <= reward.Percentage) return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the user's ranking_score with MinElo inclusive and MaxElo exclusive. For example,
        /// MinElo 1000 and MaxElo 1500 accept 1000 through 1499 but not 1500.
        /// </summary>
        private static bool IsValidRewardByElo(string userId, IRankingModel ranking, ISeasonReward reward)
        {
            for (int i = 0; i < ranking.GetRankingCount(); i++)
            {
                var item = ranking.GetRankingItem(i);
                if (item.id_user != userId) continue;

                if (item.ranking_score >= reward.MinElo && item.ranking_score < reward.MaxElo) return true;
            }

            return false;
        }
        
        /// <summary>
        /// The three HasFinished helpers differ only in which end-time calculator they compare
        /// against. "Finished" means the server timestamp is at or past that end.
        /// </summary>
        private bool HasFinishedDailySeason()
        {
            int currentTimestamp = _serverTimeController.GetServerTimestamp();
            int resetTimestamp = CalculateEndTimeForDailySeason();
            return currentTimestamp >= resetTimestamp;
        }

        private bool HasFinishedWeeklySeason()
        {
            int currentTimestamp = _serverTimeController.GetServerTimestamp();
            int resetTimestamp = CalculateEndTimeForWeeklySeason();
            return currentTimestamp >= resetTimestamp;
        }

        private bool HasFinishedMonthlySeason()
        {
            int currentTimestamp = _serverTimeController.GetServerTimestamp();
            int resetTimestamp = CalculateEndTimeForMonthlySeason();
            return currentTimestamp >= resetTimestamp;
        }

        /// <summary>
        /// The start is today's UTC date at midnight plus the given offset. CalculateDuration and
        /// CalculateSecondsElapsed pass either 0 or the pre-season as that offset.
        /// </summary>
        private static int CalculateStartTimeForDailySeason(int preSeasonDuration=0)
        {
            DateTime datetime = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 0, 0, 0);
            return datetime.ToTimestamp() + preSeasonDuration;
        }

        /// <summary>
        /// The start is the week start that StartOfWeek returns for today's UTC date with Monday as
        /// the first day, plus the offset.
        /// </summary>
        private static int CalculateStartTimeForWeeklySeason(int preSeasonDuration=0)
        {
            DateTime datetime = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 0, 0, 0);
            return datetime.StartOfWeek(DayOfWeek.Monday).ToTimestamp() + preSeasonDuration;
        }

        /// <summary>
        /// The start is the first day of the current UTC month at midnight, plus the offset.
        /// </summary>
        private static int CalculateStartTimeForMonthlySeason(int preSeasonDuration=0)
        {
            return new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1).ToTimestamp() + preSeasonDuration;
        }

        /// <summary>
        /// The end is the UTC midnight that follows today, so a daily period is exactly one day
        /// long.
        /// </summary>
        private static int CalculateEndTimeForDailySeason()
        {
            var date = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 0, 0, 0).AddDays(1);
            return date.ToTimestamp();
        }

        /// <summary>
        /// The end is seven days after the same week start used by
        /// CalculateStartTimeForWeeklySeason, so the two stay aligned.
        /// </summary>
        private static int CalculateEndTimeForWeeklySeason()
        {
            var date = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 0, 0, 0);
            return date.StartOfWeek(DayOfWeek.Monday).AddDays(7).ToTimestamp();
        }

        /// <summary>
        /// The season ends at 00:00 of the first day of the next month, so in a 30-day month it
        /// spans 30 days.
        /// </summary>
        private static int CalculateEndTimeForMonthlySeason()
        {
            // AddMonths(1) on day 1 always lands on day 1 of the next month, so month lengths and
            // the December-to-January rollover need no special cases.
            var now = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1);
            var date = now.AddMonths(1);
            return date.ToTimestamp();
        }
    }
}
