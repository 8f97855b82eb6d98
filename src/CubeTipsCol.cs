/*
 * Shows landing markers under the falling group while isActive is set. Each frame it pairs the
 * i-th falling cube with the i-th child of this object and casts down from that cube's x and z at
 * the first cube's height. The marker is placed 0.15 above the hit, so this object needs at least
 * as many children as there are falling cubes.
 */
using UnityEngine;

public class CubeTipsCol : MonoBehaviour
{
	public static bool isRotate;

	GameObject[] cubeFlys;
	int count;
	// Use this for initialization
	void Start()
	{
	}

	private void FixedUpdate()
	{
		if (isActive)
		{
			cubeFlys = GameObject.FindGameObjectsWithTag("CubeFly");

			count = cubeFlys.Length;
			for (int i = 0; i < count; i++)
			{
				GameObject marker = transform.GetChild(i).gameObject;
				RaycastHit hit;
				Vector3 posVec3 = new Vector3(cubeFlys[i].transform.position.x, cubeFlys[0].transform.position.y, cubeFlys[i].transform.position.z);
				if (Physics.Raycast(posVec3, Vector3.down, out hit, 15))
				{

					marker.transform.position = hit.point + new Vector3(0, 0.15f, 0);
					marker.SetActive(true);
					// Within 0.9 of the surface the marker is hidden, and within 0.3 the shared
					// fall speed drops to 2.
					if (Vector3.Distance(hit.point, cubeFlys[i].transform.position) <= 0.9f)
					{
						marker.SetActive(false);
						if (Vector3.Distance(hit.point, cubeFlys[i].transform.position) <= 0.3f)
						{
							CubeCol.speed = 2;

						}
					}
				}
			}
		}
		else
		{
			foreach (Transform item in transform)
			{
				item.gameObject.SetActive(false);
			}
		}
	}

	void ActiveTips()
	{
		for (int i = 0; i < count; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
	}

	public static bool isActive = false;
}
