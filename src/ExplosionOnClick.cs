/*
 * Spawns the explosion prefab at the mouse's world position on each left click, logging every
 * click.
 */
using UnityEngine;

public class ExplosionOnClick : MonoBehaviour
{
	public GameObject explosionPrefab;

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			OnClick();
		}
	}

	void OnClick()
	{
		Debug.Log("click");
		Vector2 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		Instantiate(explosionPrefab, mouse, Quaternion.identity);
	}
}
