// Stand-in for the Unity engine (UnityEngine): Animator, which would play an object's animation
// state machine. Nothing animates: the parameters set go nowhere.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }

        public void SetBool(string name, bool value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public void SetInteger(string name, int value)
        {
        }

        public void Update(float deltaTime)
        {
        }
    }
}
