/*
 * Shows one of three optional objects by the NPC's feedback state: 0 happy, 1 sad, 2 angry.
 */
using UnityEngine;



public class MakeObjectAppear : MonoBehaviour
{
    public NPC npc;
    public GameObject _happy;
    public GameObject _sad;
    public GameObject _angry;

    private void Start()
    {
        // Any other state, such as the default -1, deactivates every assigned object.
        int stateNumber = TextReader.GetFeedback(this.npc).stateNumber;
        if (this._happy)
            this._happy.SetActive(stateNumber == 0);
        if (this._sad)
            this._sad.SetActive(stateNumber == 1);
        if (!this._angry)
            return;
        this._angry.SetActive(stateNumber == 2);
    }
}
