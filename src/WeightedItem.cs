/*
 * An item paired with an integer weight for weighted rolls; it converts implicitly to its item.
 */
using System;
using UnityEngine;

[System.Serializable]
public abstract class WeightedItem
{
}

[System.Serializable]
public class WeightedItem<T> : WeightedItem
{
    public T item;

    /// <summary>
    /// Writing m_weight directly, as the inspector does, leaves weightHasChanged unset.
    /// </summary>
    public int m_weight = 1;

    [HideInInspector] public bool weightHasChanged;
    [HideInInspector] public int cumulativeWeight;

    public int weight
    {
        get => m_weight;
        set
        {
            weightHasChanged = true;
            m_weight = value;
        }
    }

    public static implicit operator T(WeightedItem<T> WeightedItem)
    {
        return WeightedItem.item;
    }
}
