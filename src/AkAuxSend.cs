/*
 * Resolves the named aux bus to an ID in Awake and gives a send level per position, which this
 * base class keeps at 1 everywhere.
 */
using UnityEngine;



public class AkAuxSend : MonoBehaviour
{
    public string auxBusName;
    public float rollOffDistance;
    private uint m_auxBusID;

    public uint GetAuxBusID()
	{
        return this.m_auxBusID;
    }

	public virtual float GetAuxSendValueForPosition(Vector3 in_pos)
	{
        return 1f;
    }

    private void Awake()
    {
        this.m_auxBusID = AkSoundEngine.GetIDFromString(this.auxBusName);
    }
}
