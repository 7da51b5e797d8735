/*
 * Loads each listed sound bank at Start and unloads them all by ID at OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;



public class AkBankLoad : MonoBehaviour
{
    public List<string> bankNames = new List<string>();
    private uint[] m_BankIDs;

    private void OnDisable()
    {
        foreach (uint id in this.m_BankIDs)
            AkSoundEngine.UnloadBank(id, System.IntPtr.Zero);
    }

    private void Start()
    {
        // IDs are stored in list order, so entry i belongs to the bank named bankNames[i].
        this.m_BankIDs = new uint[this.bankNames.Count];
        for (int index = 0; index < this.bankNames.Count; ++index)
            AkSoundEngine.LoadBank(this.bankNames[index], -1, out this.m_BankIDs[index]);
    }
}
