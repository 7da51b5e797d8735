using UnityEngine;

/// <summary>
/// Runs the open world and the day's round: the road advances while forward is held (or by itself in demo
/// mode, behind the menu), the day's next house appears beside the front of the road, and reaching it loads
/// its scene. After the last house the desk follows, or on Sunday the end of the game.
/// </summary>
public class OpenWorldManager : CurrentSceneSaver {
	public static OpenWorldManager Instance;

	public bool demoMode;
	public Road road;
	public OpenWorldAvatar avatar;
	public HouseInfo[] houses;

	public float speed = 8f;
	public float houseLateralOffset = 6f;

	// Road left to ride before the rider reaches the next stop.
	private float _distanceToStop;

	protected override void Awake () {
		base.Awake();
		Instance = this;
	}

	void Start () {
		if (demoMode) {
			return;
		}
		WorldStateData data = WorldState.get.data;
		if (data.nextHouseIndex < 0) {
			// A new day visits every house, in a shuffled order.
			data.housesOrder = new int[houses.Length];
			for (int i = 0; i < houses.Length; ++i) {
				int j = Random.Range(0, i + 1);
				data.housesOrder[i] = data.housesOrder[j];
				data.housesOrder[j] = i;
			}
			data.nextHouseIndex = 0;
		}
		WorldState.get.Save();

		// The next stop is at the front of the road, ahead of the rider.
		_distanceToStop = (1f - avatar.parametricPositionOnRoad) * (road.segmentCount - 1) * road.segmentLength;
		if (data.nextHouseIndex < houses.Length) {
			Vector3 p;
			float heading;
			road.GetFromParametric(1f, out p, out heading);
			Quaternion rot = Quaternion.Euler(0, heading, 0);
			GameObject prefab = houses[data.housesOrder[data.nextHouseIndex]].openWorldPrefab;
			GameObject house = Instantiate(prefab, p + rot * Vector3.right * houseLateralOffset, rot) as GameObject;
			house.SendMessage("OnAppear", SendMessageOptions.DontRequireReceiver);
		}
		if (WorldState.get.currentDay == 6) {
			// Sunday waits until the weekend screen is closed.
			Pause();
		}
	}

	void Update () {
		float distance = 0;
		if (demoMode || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Z)) {
			distance = speed * Time.deltaTime;
			road.Advance(distance);
		}
		if (demoMode) {
			return;
		}
		_distanceToStop -= distance;
		if (_distanceToStop > 0) {
			return;
		}
		WorldStateData data = WorldState.get.data;
		if (data.nextHouseIndex < houses.Length) {
			string scene = houses[data.housesOrder[data.nextHouseIndex]].sceneName;
			++data.nextHouseIndex;
			Application.LoadLevel(scene);
		} else if (WorldState.get.currentDay == 6) {
			WorldState.get.EndTheGame();
		} else {
			// The round is over; the desk saves the day with no order left.
			data.nextHouseIndex = -1;
			Application.LoadLevel("Desk");
		}
	}

	public override void Pause () {
		enabled = false;
	}

	public override void Resume () {
		enabled = true;
	}
}
