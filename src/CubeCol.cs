/*
 * Moves one cube of a falling group down and lands it. All cubes share the static speed, which the
 * controller and CubeTipsCol set. When a cube touches a landed cube below it, it gathers every
 * cube under parent with the same ID, snaps them to whole-number heights, freezes them and retags
 * them CubeFlood. After 0.1 s it asks the controller to clear full layers and move the camera, and
 * the group's isFirst cube then sees its tag change in Update and raises the spawn flag once.
 */
using welvabex;
using System.Collections.Generic;
using UnityEngine;

public class CubeCol : MonoBehaviour {
	Transform bases;
	public static float speed = 0;
	Rigidbody rigid;
	public bool isFirst;
	string selfTag;
	public int ID;
	Object littleTX;

	private Transform parent;

	Component[] coms;
	List<GameObject> objs;

	public bool childXiaLuo = true;


	void Start()
	{
		littleTX = Resources.Load("Particales/kubic/exp_little", typeof(GameObject));
		parent = GameObject.Find("parent").transform;
		bases = GameObject.Find("base").transform;
		selfTag = gameObject.tag;

		rigid = GetComponent<Rigidbody>();
		speed += BuildingBlockGameCol.score * 0.001f;
		if (speed > 9)
		{
			speed = 8;
		}
	}

	bool canSignalLanding = true;
	void Update()
	{
		if (childXiaLuo)
		{
			transform.Translate(new Vector3(0, -speed * Time.deltaTime, 0));
		}
		// canSignalLanding makes this fire only once, even though the tag stays changed.
		if (gameObject.tag != selfTag && isFirst && canSignalLanding)
		{
			EvriDor.WSingleton<EvriDor.Managers.SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.block, EvriDor.Managers.SoundManager.BrickMusic.floow.ToString(), false);
			CubeTipsCol.isActive = false;
			BuildingBlockGameCol.isCreate = true;
			canSignalLanding = false;
		}

	}
	void FixedUpdate()
	{
	}
	void OnDestroy()
	{
		// Every destroyed cube, whether from a cleared layer or a revive, adds one point.
		BuildingBlockGameCol.score++;
	}
	void Delay()
	{
		speed = 0;
	}
	void OnCollisionEnter(Collision collision)
	{
		Destroy(Instantiate(littleTX, transform.position + new Vector3(0, -0.5f, 0), transform.rotation), 0.6f);
		// Only a CubeFlood object whose centre is more than 0.2 lower counts as a landing, so side
		// contacts and contacts with falling cubes do nothing here.
		if (collision.transform.position.y < transform.position.y - 0.2f && collision.transform.tag == "CubeFlood")
		{
			BuildingBlockGameCol.isFly = false;
			coms = parent.GetComponentsInChildren<CubeCol>();
			objs = new List<GameObject>();
			foreach (var item in coms)
			{
				if (item.gameObject.GetComponent<CubeCol>().ID == ID)
				{
					objs.Add(item.gameObject);
				}
			}
			foreach (var item in objs)
			{
				item.transform.SetParent(bases.transform);
				item.GetComponent<CubeCol>().childXiaLuo = false;
				Vector3 pos = item.transform.position;
				// Rounding to the nearest whole number aligns cubes with the layers DestoryCube
				// scans; for example, 3.46 becomes 3.
				pos.y = Mathf.RoundToInt(pos.y);
				item.transform.position = pos;
				item.GetComponent<Rigidbody>().isKinematic = true;
				// A cube scores only when first retagged, so cubes that fall again after a clear
				// are re-snapped without points.
				if (item.tag != collision.transform.tag)
				{
					item.tag = collision.transform.tag;
					BuildingBlockGameCol.score++;
				}
			}
			Invoke("Dealty", 0.1f);
		}
	}

	void Dealty()
	{
		BuildingBlockGameCol.DestoryCube();
		BuildingBlockGameCol.isChangeCamera = true;
	}
}
