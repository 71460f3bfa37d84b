// Stand-in for PlayMaker (HutongGames.PlayMaker): an FSM variable holding a int; a int converts to
// one, and its text is the value's.
namespace HutongGames.PlayMaker
{
    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }

        public static implicit operator FsmInt(int value)
        {
            return new FsmInt { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
