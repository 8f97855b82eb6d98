/*
 * Runs one round of the game: it spawns each falling group of three or four cubes, tracks which
 * grid spheres are free, clears full layers, moves the camera as the stack rises, and chooses
 * between game over and a revive offer. Other scripts reach it through static flags that Update
 * polls every frame. CubeCol raises isCreate when a group lands, which schedules RayObjs (the
 * height check and drop point) and then CreateCubeFly; gameJieSuan ends the round and isRevive
 * resumes it. CreateCubeFly always calls ChangeSpheresPos first to rebuild emptySphere, then
 * places the cubes, then has RandomPosWeis turn the group. Start must run before all of this,
 * because it caches the scene objects and prefabs the other methods use.
 */
using welvabex;
using StackingUp.Modules;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingBlockGameCol : MonoBehaviour
{
	/// <summary>
	/// When set, Update calls GameOver on the next frame and clears the flag.
	/// </summary>
	public static bool gameJieSuan = false;
	public static bool isChangeCamera = false;
	/// <summary>
	/// When set, Update runs Revive, spends one revive and schedules a new group after 0.6 s.
	/// </summary>
	public static bool isRevive = false;
	/// <summary>
	/// Raised by a group's isFirst cube when it lands. Update consumes it to schedule RayObjs at
	/// 0.6 s and CreateCubeFly at 0.65 s.
	/// </summary>
	public static bool isCreate = false;
	public static EntryptInt score = 0;

	public GameObject pos;
	private UnityEngine.UI.Text txtScore;

	public int colorSpeed  = 12;

	static GameObject DesTX;

	public GameObject GameOverPanel;
	public GameObject imgMask;
	public GameObject UseDiamondPanel;
	public GameObject HongBaoPanel;
	public PlayPanel playPanel;


	Transform spheres;

	/// <summary>
	/// ChangeCamrea adds the top cube's height times cameraSize to a base size of 9, and times
	/// cameraHight to a base height of 66.
	/// </summary>
	static public float cameraSize = 0.1f;
	static public float cameraHight = 0.15f;
	/// <summary>
	/// True while a group is falling. CreateCubeFly sets it and CubeCol clears it on landing.
	/// </summary>
	static public bool isFly = false;
	static public bool isActiveTips = false;

	static Camera mainCamera;
	public static bool isGameOver;
	private Transform parent;
	private static GameObject bigTX;

	private GameObject[] Cubes;
	Object CubeParentObj;
	Object blockFirstPlayObj;
	/// <summary>
	/// Landed cubes, re-read and sorted by height in CubeFloodSort so that the last entry is the
	/// highest.
	/// </summary>
	static GameObject[] CubeFlood;

	public void CreateCubeFly()
	{
        // Clearing isFirstBlock and saving means later rounds start with a random group instead of
        // the tutorial.
        EvriDor.WSingleton<EvriDor.Managers.DataManager>.Instance.GameData.isFirstBlock = false;
        EvriDor.Managers.DataManager.SaveByJson();

        playPanel.ShowHongBao();
		ChangeSpheresPos();
		if (!isGameOver)
		{
			// Integer Range excludes its upper bound, so a group aims for 3 or 4 cubes.
			createCount = UnityEngine.Random.Range(3, 5);
			// All cubes of a group share one material, stepping through myMaterial and wrapping to
			// 0.
			index++;
			if (index >= myMaterial.Length)
				index = 0;
			for (int i = 1; i <= createCount; i++)
			{
				if (i == 1)
				{
					// The first cube is drawn from the first firstCount entries of emptySphere.
					posID = UnityEngine.Random.Range(0, firstCount);
					posid = int.Parse(emptySphere[posID].name);
					GameObject cube = Instantiate(CubeParentObj) as GameObject;

					cube.GetComponent<CubeCol>().isFirst = true;
					// Every cube of the group gets the same ID. CubeCol uses it to gather the
					// whole group on landing, and id advances once after the loop.
					cube.GetComponent<CubeCol>().ID = id;
					cube.GetComponent<Renderer>().material = myMaterial[index];
					cube.transform.SetParent(parent);
					cube.name = "CubeFly0" + id;
					cube.transform.position = GameObject.Find("pos" + posid).transform.position;
					emptySphere.RemoveAt(posID);
				}
				else
				{
					List<GameObject> gameObjs = new List<GameObject>();
					// Each later cube starts from the sphere named by the previous posid, so the
					// group grows as a chain of neighbours.
					Vector3 posVector3 = GameObject.Find("" + posid).transform.position;
					foreach (var empty in emptySphere)
					{
						float f = Vector3.Distance(posVector3, empty.transform.position);
						// A distance between 0.9 and 1.1 keeps only spheres one grid step away.
						if (0.9f < f && f <= 1.1f)
						{
							// Spheres named 10 or more qualify only after the sphere named nine
							// less has left emptySphere; for example, 13 becomes eligible once 4
							// is taken.
							if (int.Parse(empty.name) <= 9)
								gameObjs.Add(empty);
							else
							{
								GameObject subGameObject = GameObject.Find((int.Parse(empty.name) - 9).ToString());
								if (!emptySphere.Contains(subGameObject))
									gameObjs.Add(empty);
							}
						}
					}
					// With no free neighbour this pass places nothing, so a group can end up with
					// fewer than createCount cubes.
					if (gameObjs.Count != 0)
					{
						posID = UnityEngine.Random.Range(0, gameObjs.Count);
						posid = int.Parse(gameObjs[posID].name);
						GameObject cube = Instantiate(CubeParentObj) as GameObject;
						cube.GetComponent<CubeCol>().ID = id;
						cube.GetComponent<Renderer>().material = myMaterial[index];
						cube.transform.SetParent(parent);
						cube.name = "CubeFly" + id;
						cube.transform.position = GameObject.Find("pos" + posid).transform.position;
						emptySphere.Remove(gameObjs[posID]);
					}
				}
			}
			RandomPosWeis();
			id++;
			// Restarts the shared fall speed and turns on the landing markers in CubeTipsCol.
			CubeCol.speed = 5;
			//tips提示
			isFly = true;
			isActiveTips = true;
			CubeTipsCol.isActive = true;
		}
	}

	/// <summary>
	/// Tries the four quarter-turns of the falling group about spheresPos and stores in bestTurn the one
	/// whose summed distance to pos is smallest: 1 for the start, 2 for +90, 3 for +180, 4 for
	/// +270. It leaves the group turned +270 from where it began.
	/// </summary>
	void RotateCubeFly()
	{
		GameObject[] flyingCubes = GameObject.FindGameObjectsWithTag("CubeFly");

		float dis1 = 0;
		float distance = 0;
		foreach (var game in flyingCubes)
		{
			float dis = Vector3.Distance(game.transform.position, pos.transform.position);
			distance += dis;
		}
		float distance2 = 0;
		foreach (var game in flyingCubes)
		{
			game.transform.RotateAround(spheresPos.position, Vector3.up, 90);

			float dis = Vector3.Distance(game.transform.position, pos.transform.position);
			distance2 += dis;
		}
		if (distance < distance2)
			dis1 = distance;
		else
			dis1 = distance2;
		float distance3 = 0;
		foreach (var game in flyingCubes)
		{
			game.transform.RotateAround(spheresPos.position, Vector3.up, 90);

			float dis = Vector3.Distance(game.transform.position, pos.transform.position);
			distance3 += dis;
		}
		if (distance3 < dis1)
			dis1 = distance3;
		float distance4 = 0;
		foreach (var game in flyingCubes)
		{
			game.transform.RotateAround(spheresPos.position, Vector3.up, 90);

			float dis = Vector3.Distance(game.transform.position, pos.transform.position);
			distance4 += dis;
		}
		if (distance4 < dis1)
			dis1 = distance4;
		// Ties go to the earliest orientation, because dis1 is always an exact copy of one of the
		// sums.
		if (dis1 == distance)
			bestTurn = 1;
		else if (dis1 == distance2)
			bestTurn = 2;
		else if (dis1 == distance3)
			bestTurn = 3;
		else if (dis1 == distance4)
			bestTurn = 4;
	}

	/// <summary> 
	/// 随机排列
	/// </summary>
	void RandomPosWeis()
	{
		RotateCubeFly();
		GameObject[] flyingCubes = GameObject.FindGameObjectsWithTag("CubeFly");
		int angle = 0;
		// Completes the turn from the +270 state: case 1 adds 90 to return to the start, case 2
		// adds 180 to reach +90, case 3 subtracts 90 to reach +180, and case 4 stays. Example: if
		// distance3 was smallest, bestTurn is 3 and the group ends 180 degrees from where it began.
		switch (bestTurn)
		{
			case 1:
				angle = 90;
				break;
			case 2:
				angle = 180;
				break;
			case 3:
				angle = -90;
				break;
			case 4:
				angle = 0;
				break;
			default:
				break;
		}
		foreach (var item in flyingCubes)
		{
			item.transform.RotateAround(spheresPos.position, Vector3.up, angle);
		}
	}

	static BuildingBlockGameCol instance;
	public Material[] myMaterial;
	int index;

	public GameObject imgBg;
	private BgGradientCtrl bgGradientCtrl;

	/// <summary>
	/// Revives allowed per round, taken in Start from the length of the diamond price array.
	/// </summary>
	private int totalReviveTimes;
	private int currentReviveTimes;
	private int currentRevivePrize;

	public Color[] BgColorStart;
	public Color[] BgColorEnd;

	Transform spheresPos;

	/// <summary>
	/// Spheres with free space, rebuilt before each spawn. CreateCubeFly removes each sphere it
	/// fills, so a group never reuses a spot.
	/// </summary>
	public static List<GameObject> emptySphere;
	public static List<int> posWeis;

	BuildingBlockGameCol() { }

	public static BuildingBlockGameCol Instance
	{
		get
		{
			if (null == instance)
			{
				instance = FindObjectOfType<BuildingBlockGameCol>();
			}
			return instance;
		}
	}

	IEnumerator ChangeColorEnum()
	{
		// BgColorEnd needs at least as many entries as BgColorStart. After the last pair the index
		// wraps to 1, and a new blend starts every 8 s.
		colorIndex = Random.Range(0, BgColorStart.Length);

		bgGradientCtrl.SetColor(BgColorStart[colorIndex], BgColorEnd[colorIndex]);
		while (true)
		{
			bgGradientCtrl.ChangeColor(BgColorStart[colorIndex], BgColorEnd[colorIndex], colorSpeed);
			yield return new WaitForSeconds(8f);
			colorIndex++;
			if (colorIndex >= BgColorStart.Length)
			{
				colorIndex = 1;
			}
		}
	}

	private void Start()
	{
		bgGradientCtrl = this.imgBg.GetComponent<BgGradientCtrl>();

		// Each entry in the diamond price array allows one revive.
		totalReviveTimes = EvriDor.WSingleton<DataSetter>.Instance.reviveDiamondPrize_BuildingBlock.Length;
		currentReviveTimes = totalReviveTimes;

		StartCoroutine(ChangeColorEnum());

		isGameOver = false;

		txtScore = GameObject.Find("txtScore1").GetComponent<UnityEngine.UI.Text>();
		bigTX = transform.parent.Find("exp_big").gameObject;
		parent = GameObject.Find("parent").transform;
		mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		// The points RayObjs casts down from to measure the stack.
		rayObjs = GameObject.FindGameObjectsWithTag("rayObj");

		CubeParentObj = Resources.Load("Prefabs/BuildingBlock/CubeFly", typeof(GameObject));
		blockFirstPlayObj = Resources.Load("Prefabs/BuildingBlock/blockFirstPlay", typeof(GameObject));
		DesTX = Resources.Load("Particales/kubic/exp_big", typeof(GameObject)) as GameObject;
		spheres = GameObject.Find("spheres").transform;
		spheresPos = GameObject.Find("spheresPos").transform;

		score = 0;

		// A first-time player gets the fixed tutorial group; everyone else gets a random group.
		if (EvriDor.WSingleton<EvriDor.Managers.DataManager>.Instance.GameData.isFirstBlock)
			FirstPlay();
		else
			CreateCubeFly();
		LyAds.openAd("banner", (bool isSuccess) =>
		{
			if (isSuccess)
				LyAnalytics.eventNum("count_els_banner");
		});
	}

	/// <summary>
	/// Builds the tutorial group of three cubes at pos1, pos2 and pos4. Only the first is flagged
	/// isFirst, so its landing triggers the next spawn. One second later FirstPlayPause stops the
	/// fall and shows the mask. These cubes keep the default ID of 0, while id starts at 1.
	/// </summary>
	void FirstPlay()
	{
		Instantiate(blockFirstPlayObj, transform);
		for (int i = 1; i < 4; i++)
		{
			if (i == 1)
			{
				GameObject cube = Instantiate(CubeParentObj) as GameObject;
				cube.GetComponent<CubeCol>().isFirst = true;
				cube.GetComponent<Renderer>().material = myMaterial[index];
				cube.transform.SetParent(parent);
				cube.transform.position = GameObject.Find("pos" + 1).transform.position;
			}
			else if (i == 2)
			{
				GameObject cube = Instantiate(CubeParentObj) as GameObject;
				cube.transform.SetParent(parent);
				cube.GetComponent<Renderer>().material = myMaterial[index];
				cube.transform.position = GameObject.Find("pos" + 2).transform.position;
			}
			else
			{
				GameObject cube = Instantiate(CubeParentObj) as GameObject;
				cube.transform.SetParent(parent);
				cube.GetComponent<Renderer>().material = myMaterial[index];
				cube.transform.position = GameObject.Find("pos" + 4).transform.position;
			}
		}
		CubeTipsCol.isActive = true;
		CubeCol.speed = 5;
		Invoke("FirstPlayPause", 1);
	}

	void FirstPlayPause()
	{
		CubeCol.speed = 0;
		imgMask.SetActive(true);
		BaseRotate.isFirst = true;
	}

	void Update()
	{

		txtScore.text = score + "";
		// The score reads 0 while the tutorial flag is still set.
		if (EvriDor.WSingleton<EvriDor.Managers.DataManager>.Instance.GameData.isFirstBlock)
		{
			txtScore.text = 0 + "";
		}

		if (isCreate && !isGameOver)
		{
			// RayObjs runs 0.05 s before CreateCubeFly, so spheres has moved to the new stack
			// height before free spheres are recomputed.
			Invoke("RayObjs", 0.6f);

			Invoke("CreateCubeFly", 0.65f);
			isCreate = false;
		}
		if (isFly && !isGameOver)
		{
			CubeFloodSort();
			Cubes = GameObject.FindGameObjectsWithTag("CubeFly");
			// When the leading falling cube is within 1.4 units above the highest landed cube and
			// the base is not rotating, the group is moved under this object.
			if (Cubes[0].transform.position.y <= (CubeFlood[CubeFlood.Length - 1].transform.position.y + 1.4) && !BaseRotate.isRotate)
			{
				foreach (var item in Cubes)
				{
					item.transform.SetParent(gameObject.transform);
				}
			}
		}

		if (gameJieSuan)
		{
			GameOver();
			gameJieSuan = false;
		}

		if (isRevive)
		{
			Revive();

			// Each revive uses up one allowance. RayObjs ends the game directly once none remain.
			currentReviveTimes--;

			isRevive = false;
			isGameOver = false;
			BaseRotate.isClick = true;
			Invoke("CreateCubeFly", 0.6f);
		}

		if (isChangeCamera)
		{
			ChangeCamrea();
		}
	}

	/// <summary>
	/// Sends the score string to the leaderboard in DataManager.rankID and only logs the result.
	/// GameOver sets rankID just before calling it.
	/// </summary>
	private void SubmitBlockUserScore(string scores)
	{
		GameRank.submitRankScore(EvriDor.Managers.DataManager.rankID, scores, (ret) => {
			if (ret == 0)
				Debug.Log("Block: Submit score SUCCESS!");

			// 网络故障
			if (ret == -1)
				Debug.Log("Block: Submit score NETWORK ERROR!");

			// 提交排行榜出错
			if (ret == 1)
				Debug.Log("Block: Submit score SUBMIT RANK SCORE ERROR!");
		});
	}

	/// <summary>
	/// Each call moves 7% of the remaining way, so repeated calls ease the camera in. Example: with
	/// the top cube at y 10, the targets are size 9 + 10 × 0.1 = 10 and height 66 + 10 × 0.15 =
	/// 67.5.
	/// </summary>
	public static void ChangeCamrea()
	{
		CubeFloodSort();
		mainCamera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, 9 + CubeFlood[CubeFlood.Length - 1].transform.position.y * cameraSize, 0.07f);
		Vector3 temPos = new Vector3(mainCamera.transform.position.x, 66 + (CubeFlood[CubeFlood.Length - 1].transform.position.y * cameraHight), mainCamera.transform.position.z);
		mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, temPos, 0.07f);
	}

	private static void CubeFloodSort()
	{
		// Bubble sort by ascending y. Zero or one cube is left as found.
		CubeFlood = GameObject.FindGameObjectsWithTag("CubeFlood");
		if (CubeFlood.Length > 1)
		{
			GameObject temp;
			for (int i = 0; i < CubeFlood.Length - 1; i++)
			{
				for (int j = 0; j < CubeFlood.Length - 1 - i; j++)
				{
					if (CubeFlood[j].transform.position.y > CubeFlood[j + 1].transform.position.y)
					{
						temp = CubeFlood[j + 1];
						CubeFlood[j + 1] = CubeFlood[j];
						CubeFlood[j] = temp;
					}
				}
			}
		}
	}
	/// <summary>
	/// 判断光线碰到了方块吗，没有说明方块贴到了地面积压
	/// </summary>
	void RayObjs()
	{
		// Starts at the ray length of 20 and keeps the lowest hit height.
		float tempPosy = 20;
		foreach (GameObject rayobj in rayObjs)
		{
			RaycastHit hit;
			if (Physics.Raycast(rayobj.transform.position, Vector3.down, out hit, 20))
			{
				if (hit.transform.position.y < tempPosy)
					tempPosy = hit.transform.position.y;
				// A hit above 12 means the stack is too high. The round ends at once if no revives
				// remain, or if the balance from getSelfGoods is below the 50 price and no
				// level_fail_mfzs ad is ready; otherwise the diamond revive panel opens.
				if (hit.transform.position.y > 12)
				{
					EvriDor.WSingleton<EvriDor.Managers.SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.brick, EvriDor.Managers.SoundManager.BrickMusic.gameOverMusic.ToString(), false);
					currentRevivePrize = 50;
					if (currentReviveTimes <= 0)
					{
						GameOver();
					}
					else if (GameRank.getSelfGoods(EvriDor.Tools.Tools.mode_id, 1001, 0) < currentRevivePrize && !LyAds.isAdReady("level_fail_mfzs"))
					{
						GameOver();
					}
					else
					{
						BaseRotate.isClick = false;						
						UseDiamondPanel.SetActive(true);
					}
					isGameOver = true;
					// The loop stops at the first overflow, so later rays update neither their
					// markers nor the lowest height.
					break;
				}
				else if (hit.transform.position.y >= 10)
				{
					rayobj.transform.GetChild(0).gameObject.SetActive(true);
				}
				else
				{
					rayobj.transform.GetChild(0).gameObject.SetActive(false);
				}
			}
		}
		//抛投集合点
		Vector3 tempPos = spheres.position;
		// The drop point sits one unit above the lowest hit, or at 1 when that hit is at 0.5 or
		// below. Example: a lowest hit at 3 puts spheres at y 4.
		if (tempPosy <= 0.5f)
			tempPos.y = 1;
		else
			tempPos.y = tempPosy + 1;
		spheres.position = tempPos;
	}

	/// <summary>
	/// Removes every landed cube above y 7 to make room, hides all warning markers and returns
	/// input to the player. Each removed cube still adds a point through CubeCol.OnDestroy.
	/// </summary>
	void Revive()
	{
		CubeFlood = GameObject.FindGameObjectsWithTag("CubeFlood");
		foreach (var item in CubeFlood)
		{
			if (item.transform.position.y > 7)
			{
				Destroy(item);
			}
		}
		foreach (var item in rayObjs)
		{
			item.transform.GetChild(0).gameObject.SetActive(false);
		}
		isGameOver = false;
		BaseRotate.isClick = true;
	}

	/// <summary>
	/// Shows the fail ad, submits the final score to the block leaderboard and blocks input before
	/// opening the game-over panel.
	/// </summary>
	private void GameOver()
	{
		LyAds.openAd("level_fail", (bool isSuccess) =>
		{
			if (isSuccess)
				LyAnalytics.eventNum("count_els_level_fali");
		});

        EvriDor.Managers.DataManager.rankID = EvriDor.Modules.RankUI.blockRankId;
		SubmitBlockUserScore(score + "");
		isGameOver = true;
		BaseRotate.isClick = false;
		GameOverPanel.SetActive(true);
	}

	/// <summary>
	/// 轮询spheres集合中的球，判断球的上面是否有物体通过射线检测
	/// </summary>
	void ChangeSpheresPos()
	{
		Debug.Log("执行");
		emptySphere = new List<GameObject>();
		posWeis = new List<int>();
		firstCount = 0;
		// A sphere is skipped if any collider lies within 0.01 of it. Otherwise, a 7-unit upward
		// ray that hits a landed cube excludes it, while a hit on anything else, or no hit, keeps
		// it. Only spheres with a clear ray and a name below 10 add to firstCount.
		foreach (Transform item in spheres)
		{
			Collider[] overlaps = Physics.OverlapSphere(item.position, 0.01f);
			if (overlaps.Length == 0)
			{
				RaycastHit hit;
				if (Physics.Raycast(item.position, Vector3.up, out hit, 7))
				{
					if (hit.transform.tag != "CubeFlood")
						emptySphere.Add(item.gameObject);
				}
				else
				{
					if (int.Parse(item.gameObject.name) < 10)
						firstCount++;
					emptySphere.Add(item.gameObject);
				}
			}

		}
		BaseRotate.isFirstClick = true;
	}

	/// <summary>
	/// 销毁方块
	/// </summary>
	public static void DestoryCube()
	{
		// Scans layers y = 1 to 12, taking cubes within ±0.2 of each. Nine cubes fill the 3×3
		// base: they are destroyed, scoring one point each through CubeCol.OnDestroy. Every landed
		// cube more than 0.3 above that layer is made non-kinematic and set falling at speed 5,
		// and the big effect plays half a unit below the layer.
		GameObject[] gamesFlood = GameObject.FindGameObjectsWithTag("CubeFlood");
		for (int i = 1; i <= 12; i++)
		{
			List<GameObject> cubes = new List<GameObject>();
			foreach (var item in gamesFlood)
			{
				if (item.transform.position.y > (i - 0.2f) && item.transform.position.y < (i + 0.2f))
				{
					cubes.Add(item);
					if (cubes.Count == 9)
					{
						EvriDor.WSingleton<EvriDor.Managers.SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.brick, EvriDor.Managers.SoundManager.BrickMusic.desCubeMusic.ToString(), false);
						float layerY = cubes[0].transform.position.y;

						foreach (var it in cubes)
						{
							Destroy(it);
						}

						foreach (var item1 in gamesFlood)
						{
							if (item1.transform.position.y > (layerY + 0.3f))
							{
								item1.GetComponent<Rigidbody>().isKinematic = false;
								CubeCol.speed = 5;
								item1.GetComponent<CubeCol>().childXiaLuo = true;
							}
						}
						bigTX.transform.position = new Vector3(0, layerY - 0.5f, 0);
						bigTX.SetActive(true);

						// This break leaves only the current layer's scan; higher layers are still
						// checked in the same call.
						break;
					}
				}
			}
		}
	}
	GameObject[] rayObjs;

	int firstCount = 0;
	int createCount = 0;
	int posID;
	int posid;
	/// <summary>
	/// Best orientation from RotateCubeFly, from 1 to 4.
	/// </summary>
	int bestTurn;

	int colorIndex = 1;
	public int id = 1;
}
