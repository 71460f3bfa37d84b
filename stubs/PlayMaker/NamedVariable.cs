// Stand-in for PlayMaker (HutongGames.PlayMaker): the base of the FSM variables an action's fields
// hold (FsmBool, FsmFloat, FsmInt, FsmString). Actions given the same instance share its value.
namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
    }
}
