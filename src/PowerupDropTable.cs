/*
 * Serializable weighted Powerup entries and an editor-creatable asset table that rolls among them.
 */
using UnityEngine;


[System.Serializable]
public class PowerupDrop : WeightedItem<Powerup> { }

[System.Serializable]
[CreateAssetMenu(fileName = "PowerupDropTable", menuName = "WeightedRandom/Powerup Drop Table")]
public class PowerupDropTable : WeightedRandomScriptable<Powerup, PowerupDrop> { }
