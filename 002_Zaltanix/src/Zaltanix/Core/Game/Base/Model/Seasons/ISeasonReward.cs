namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    /// <summary>
    /// A season reward; a value of 0 means the criterion is not used.
    /// </summary>
    public interface ISeasonReward
    {
        string Id { get; }
        int MinElo { get; }
        int MaxElo { get; }
        int Position { get; }
        float Percentage { get; }
        void AssociateWith(SeasonRewardStaticModel data);
    }
}
