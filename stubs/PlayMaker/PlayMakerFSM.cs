// Stand-in for PlayMaker: PlayMakerFSM, the script that runs an Fsm on its GameObject. It enters
// the start state in Start (or on the first frame after states are added), then updates the
// machine every frame.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private Fsm m_Fsm;

    public Fsm Fsm
    {
        get
        {
            if (m_Fsm == null)
            {
                m_Fsm = new Fsm { Owner = this, Name = "FSM" };
            }
            return m_Fsm;
        }
    }

    public string FsmName
    {
        get { return Fsm.Name; }
        set { Fsm.Name = value; }
    }

    public string ActiveStateName
    {
        get { return Fsm.ActiveStateName; }
    }

    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }

    private void Start()
    {
        Fsm.Start();
    }

    private void Update()
    {
        if (!Fsm.Started)
        {
            Fsm.Start();
        }
        else
        {
            Fsm.Update();
        }
    }
}
