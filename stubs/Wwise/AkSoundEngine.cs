// Stand-in for the Wwise sound engine's Unity integration: nothing is played. It keeps what it is told
// (loaded banks, posted events, RTPC values) where a host or test can read it, and prints each call.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT { AK_Success = 1, AK_Fail = 2 }

public static class AkCallbackManager {
	public delegate void BankCallback (uint in_bankID, AKRESULT in_eLoadResult, uint in_memPoolId, object in_Cookie);
}

public class AkGameObject : MonoBehaviour {}

public static class AkSoundEngine {
	public const int AK_DEFAULT_POOL_ID = -1;

	public static List<string> LoadedBanks = new List<string>();
	public static List<KeyValuePair<string, GameObject>> PostedEvents = new List<KeyValuePair<string, GameObject>>();
	public static Dictionary<string, float> RTPCValues = new Dictionary<string, float>();
	static uint _lastPlayingID;

	public static void Reset () {
		LoadedBanks.Clear();
		PostedEvents.Clear();
		RTPCValues.Clear();
	}

	// The 32-bit FNV-1 hash of the lower-cased name.
	public static uint GetIDFromString (string in_pszString) {
		uint hash = 2166136261;
		foreach (byte b in System.Text.Encoding.UTF8.GetBytes(in_pszString.ToLowerInvariant())) {
			hash *= 16777619;
			hash ^= b;
		}
		return hash;
	}

	public static AKRESULT LoadBank (string in_pszString, int in_memPoolId, out uint out_bankID) {
		out_bankID = GetIDFromString(in_pszString);
		// Succeeds for any name without reading a bank file, where Wwise fails for a bank it
		// cannot find.
		if (!LoadedBanks.Contains(in_pszString)) LoadedBanks.Add(in_pszString);
		Console.WriteLine("[sound] LoadBank " + in_pszString);
		return AKRESULT.AK_Success;
	}

	public static AKRESULT LoadBank (string in_pszString, AkCallbackManager.BankCallback in_pfnBankCallback, object in_pCookie, int in_memPoolId, out uint out_bankID) {
		AKRESULT result = LoadBank(in_pszString, in_memPoolId, out out_bankID);
		// The callback runs before LoadBank returns, where Wwise loads in the background and calls
		// back later; UnloadBank's callback is called at once the same way.
		in_pfnBankCallback(out_bankID, result, (uint)in_memPoolId, in_pCookie);
		return result;
	}

	// Fails for a bank that is not loaded.
	public static AKRESULT UnloadBank (uint in_bankID, IntPtr in_pInMemoryBankPtr) {
		string bank = LoadedBanks.Find(b => GetIDFromString(b) == in_bankID);
		Console.WriteLine("[sound] UnloadBank " + (bank ?? in_bankID.ToString()));
		return bank != null && LoadedBanks.Remove(bank) ? AKRESULT.AK_Success : AKRESULT.AK_Fail;
	}

	public static AKRESULT UnloadBank (uint in_bankID, IntPtr in_pInMemoryBankPtr, AkCallbackManager.BankCallback in_pfnBankCallback, object in_pCookie) {
		AKRESULT result = UnloadBank(in_bankID, in_pInMemoryBankPtr);
		in_pfnBankCallback(in_bankID, result, 0, in_pCookie);
		return result;
	}

	public static uint PostEvent (string in_pszEventName, GameObject in_gameObjectID) {
		PostedEvents.Add(new KeyValuePair<string, GameObject>(in_pszEventName, in_gameObjectID));
		Console.WriteLine("[sound] " + in_pszEventName + " on " + in_gameObjectID.name);
		return ++_lastPlayingID;
	}

	public static AKRESULT SetRTPCValue (string in_pszRtpcName, float in_value) {
		RTPCValues[in_pszRtpcName] = in_value;
		Console.WriteLine("[sound] RTPC " + in_pszRtpcName + " = " + in_value);
		return AKRESULT.AK_Success;
	}
}
