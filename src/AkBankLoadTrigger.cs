/*
 * Loads one named sound bank when any collider enters this object's box trigger, and unloads it by
 * the stored ID when a collider leaves.
 */
using System;
using UnityEngine;



[RequireComponent(typeof(BoxCollider))]
public class AkBankLoadTrigger : MonoBehaviour
{
    public string bankName = string.Empty;
    private uint m_BankID;

    private void OnTriggerEnter(Collider other)
    {
        // Each entry overwrites m_BankID, so an exit unloads the bank from the latest load.
        AkSoundEngine.LoadBank(this.bankName, new AkCallbackManager.BankCallback(this.BankCallback), null, -1, out this.m_BankID);
    }

    private void OnTriggerExit(Collider other)
    {
        AkSoundEngine.UnloadBank(this.m_BankID, IntPtr.Zero, new AkCallbackManager.BankCallback(this.BankCallback), null);
    }

    private void BankCallback(uint in_bankID, AKRESULT in_eLoadResult, uint in_memPoolId, object in_Cookie)
    {
    }
}
