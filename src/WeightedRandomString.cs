/*
 * Weighted string entries and a serializable roller that picks among them.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WeightedRandomString : WeightedRandom<string, WeightedString> { }

[System.Serializable]
public class WeightedString : WeightedItem<string> { }
