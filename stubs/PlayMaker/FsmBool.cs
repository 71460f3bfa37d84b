// Stand-in for PlayMaker (HutongGames.PlayMaker): an FSM variable holding a bool; a bool converts to
// one, and its text is the value's.
namespace HutongGames.PlayMaker
{
    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }

        public static implicit operator FsmBool(bool value)
        {
            return new FsmBool { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
