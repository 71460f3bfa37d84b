// Stand-in for PlayMaker (HutongGames.PlayMaker): an FSM variable holding a float; a float converts to
// one, and its text is the value's.
namespace HutongGames.PlayMaker
{
    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
