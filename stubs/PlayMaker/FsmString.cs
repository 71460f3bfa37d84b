// Stand-in for PlayMaker (HutongGames.PlayMaker): an FSM variable holding a string; a string converts to
// one, and its text is the value's.
namespace HutongGames.PlayMaker
{
    public class FsmString : NamedVariable
    {
        public string Value { get; set; } = string.Empty;

        public static implicit operator FsmString(string value)
        {
            return new FsmString { Value = value };
        }

        public override string ToString()
        {
            return Value ?? string.Empty;
        }
    }
}
