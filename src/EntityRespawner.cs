/*
 * Watches a list of entities and, once one is deactivated, waits the cooldown and respawns it here
 * or at a random point within spawnRadius, optionally with an impulse. A flag list kept
 * index-aligned with entities stops a second coroutine from starting for an entity that is already
 * waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EntityRespawner : MonoBehaviour
{
	public List<Entity> entities;
	[Range(0, 10)]
	public float spawnRadius = 0;
	/// <summary>
	/// Time between entities spawning
	/// </summary>
	public float cooldownTime;
	List<bool> isRespawning = new List<bool>();
	public UnityEvent onRespawn;
	//respawning entities added a force to them
	public Vector2 addForceToSpawnedObject = Vector2.zero;

	private void OnEnable()
	{
		GenerateIsRespawningList();
	}
	void GenerateIsRespawningList()
	{
		// Rebuilding clears every flag, as deactivation stopped any pending respawn.
		isRespawning.Clear();
		foreach (Entity entity in entities)
		{
			isRespawning.Add(false);
		}
	}
	private void LateUpdate()
	{
		// Walks backwards so that RemoveAt does not skip the next entry, and removes the same
		// index from both lists to keep them aligned.
		for (int i = entities.Count - 1; i >= 0; i--)
		{
			if (!entities[i])
			{
				entities.RemoveAt(i);
				isRespawning.RemoveAt(i);
			}
			else if (!entities[i].gameObject.activeSelf && !isRespawning[i])
			{
				isRespawning[i] = true;
				StartCoroutine(Respawn(entities[i], i));
			}
		}
	}
	private IEnumerator Respawn(Entity entity, int index)
	{
		yield return new WaitForSeconds(cooldownTime);
		onRespawn?.Invoke();
		
		if (spawnRadius > 0)
			entity.Respawn((Vector2)transform.position + UnityEngine.Random.insideUnitCircle * spawnRadius);
		else
			entity.Respawn(transform.position);

		if(addForceToSpawnedObject != Vector2.zero)
		{
			Rigidbody2D spawnedRB = entity.GetComponent<Rigidbody2D>();
			if(spawnedRB)
				spawnedRB.AddForce(addForceToSpawnedObject, ForceMode2D.Impulse);
		}

		// The index is looked up again because removals during the wait may have shifted it.
		isRespawning[entities.IndexOf(entity)] = false;
	}
}
