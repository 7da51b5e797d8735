/*
 * Holds a dialog string plus disappearance and state numbers, both -1 until set.
 */
using UnityEngine;



public class CharFeedback
{
    public string dialog;
    public int disappearance = -1;
    public int stateNumber = -1;
}
