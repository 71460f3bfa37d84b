using HutongGames.PlayMaker;

namespace zaltanix.tutorial.actions
{
    /// <summary>
    /// Marks its state as a point the tutorial can be resumed from: when a player with progress
    /// starts again, TutorialController goes to the first such state whose step says it should
    /// resume. Entered during a run, it does nothing.
    /// </summary>
    public abstract class ResumableTutorialStep : FsmStateAction
    {
        public abstract bool ShouldResume();

        public override void OnEnter()
        {
            Finish();
        }
    }
}
