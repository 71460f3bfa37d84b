/*
 * Declares the settable fields of a chat message: sender and clan ids, the text, and integer
 * values for rating, level, timestamp, type and command.
 */
namespace zaltanix.core.game.chat
{
    public interface IChatMessage
    {
        string SenderId { get; set; }
        string MessageText { get; set; }
        int Elo { get; set; }
        int Level { get; set; }
        int TimeStamp { get; set; }
        string ClanId { get; set; }
        int TypeValue { get; set; }
        int CommandValue { get; set; }
    }
}
