/*
 * From day index 6 onward, hides this object by disabling its collider and the renderer found by
 * GetComponentInChildren, and sets _radiusGive to 0 on whichever movement components the root
 * object /__Fakteur carries.
 */
using UnityEngine;

public class KillMeOnSunday : MonoBehaviour
{
    private void Start()
    {
        if (WorldState.get.currentDay < 6) {
            return;
        }
        base.collider.enabled = false;
        GetComponentInChildren<Renderer> ().enabled = false;
        GameObject fakteur = GameObject.Find ("/__Fakteur");
        if (fakteur.GetComponent<MoveNearHouse> ()) {
            fakteur.GetComponent<MoveNearHouse> ()._radiusGive = 0;
        }
        if (fakteur.GetComponent<MoveNearTwinsHouse> ()) {
            fakteur.GetComponent<MoveNearTwinsHouse> ()._radiusGive = 0;
        }
        if (fakteur.GetComponent<MoveNearHouseAutist> ()) {
            fakteur.GetComponent<MoveNearHouseAutist> ()._radiusGive = 0;
        }
    }
}
