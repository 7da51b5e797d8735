/*
 * Checks the sound engine's wrapper components: bank lists loaded in order and unloaded on
 * disable, a trigger zone loading its bank while a collider is inside, and a box environment
 * resolving its aux bus and scaling the send with distance from its border.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest {
	[Fact]
	public void BankListsLoadInOrderAndUnloadExactlyTheirBanks () {
		// Loaded outside the component, so disabling the component must leave this bank loaded and
		// remove only the component's own banks.
		AkSoundEngine.LoadBank("Menu.bnk", -1, out _);
		Host.Scenes["Banks"] = () => new GameObject("Banks").AddComponent<AkBankLoad>().bankNames = new List<string> { "Init.bnk", "Village.bnk" };
		Load("Banks");
		Assert.Equal(new string[] { "Menu.bnk", "Init.bnk", "Village.bnk" }, AkSoundEngine.LoadedBanks.ToArray());
		Find<AkBankLoad>("Banks").enabled = false;
		Assert.Equal(new string[] { "Menu.bnk" }, AkSoundEngine.LoadedBanks.ToArray());
	}

	[Fact]
	public void ATriggerLoadsItsBankWhileAColliderIsInside () {
		List<AKRESULT> results = new List<AKRESULT>();
		GameObject zone = new GameObject("Zone");
		AkBankLoadTrigger trigger = zone.AddComponent<AkBankLoadTrigger>();
		trigger.bankName = "Fountain.bnk";
		// Adding the trigger component also adds a BoxCollider.
		Assert.NotNull(zone.GetComponent<BoxCollider>());
		Collider rider = new GameObject("Rider").AddComponent<BoxCollider>();
		zone.SendMessage("OnTriggerEnter", rider);
		Assert.Contains("Fountain.bnk", AkSoundEngine.LoadedBanks);
		zone.SendMessage("OnTriggerExit", rider);
		Assert.Empty(AkSoundEngine.LoadedBanks);
		// The callback form reports each result.
		AkSoundEngine.UnloadBank(AkSoundEngine.GetIDFromString("Fountain.bnk"), System.IntPtr.Zero, (id, result, pool, cookie) => results.Add(result), null);
		Assert.Equal(new AKRESULT[] { AKRESULT.AK_Fail }, results.ToArray());
	}

	[Fact]
	public void AuxSendsResolveTheirBusAndFadeOutAcrossTheBoxBorder () {
		GameObject room = new GameObject("Room");
		room.transform.position = new Vector3(10, 0, 0);
		room.transform.localScale = new Vector3(10, 10, 10);
		// The object stays inactive until the bus name and roll-off are set, so any setup done on
		// activation sees both values.
		room.SetActive(false);
		AkBoxEnvironment box = room.AddComponent<AkBoxEnvironment>();
		box.auxBusName = "Reverb_Church";
		box.rollOffDistance = 2;
		room.SetActive(true);
		// The bus ID must match the hash of the lower-cased name.
		Assert.Equal(AkSoundEngine.GetIDFromString("reverb_church"), box.GetAuxBusID());
		Assert.Equal(0x050C5D7Eu, AkSoundEngine.GetIDFromString("a"));

		// The box is centred at x 10 with half-extent 5 and a roll-off of 2: a point well inside
		// sends 1, a point 1 unit inside a face (x 14, z -4 or y 4) sends 0.5, and a point on the
		// face at x 5 sends 0.
		Assert.Equal(1f, box.GetAuxSendValueForPosition(new Vector3(12, 2, -2)));
		Assert.Equal(0.5f, box.GetAuxSendValueForPosition(new Vector3(14, 0, 0)), 4);
		Assert.Equal(0.5f, box.GetAuxSendValueForPosition(new Vector3(10, 0, -4)), 4);
		Assert.Equal(0.5f, box.GetAuxSendValueForPosition(new Vector3(10, 4, 0)), 4);
		Assert.Equal(0f, box.GetAuxSendValueForPosition(new Vector3(5, 0, 0)), 4);
	}
}
