using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks item i with probability weight / total weight.
/// </summary>
[System.Serializable]
public abstract class WeightedRandom<T, G> where G : WeightedItem<T>
{
    public List<G> items = new List<G>();
    public bool avoidPrevious = true;
    int previousIndex = -1;

    int totalWeight;
    int itemsCountBuffer;

    /// <summary>
    /// Running totals, e.g. weights 1, 3, 2 give cumulative 1, 4, 6 and a total of 6.
    /// </summary>
    void Initialize()
    {
        totalWeight = 0;
        previousIndex = -1;

        // calculate cumulative weights
        foreach (G a in items)
        {
            totalWeight += a.weight;
            a.cumulativeWeight = totalWeight;
        }

        itemsCountBuffer = items.Count;
    }

    public T Roll()
    {
        int count = items.Count;
        // return null if items is empty
        if (count == 0) return default(T);
        // return only item
        if (count == 1) return items[0].item;

        // initialize on first roll or items have changed
        if (totalWeight == 0 || itemsCountBuffer != count || CheckWeightChange()) Initialize();

        return RollLoop(count);
    }

    T RollLoop(int count)
    {
        // roll
        float r = Random.Range(0, totalWeight);

        // find item in weight range
        for (int i = 0; i < count; i++)
        {
            if (r < items[i].cumulativeWeight)
            {
                // prevent identical items, unless no other item has weight
                if(avoidPrevious && previousIndex == i && items[i].weight < totalWeight)
                {
                    return RollLoop(count);
                }

                previousIndex = i;
                return items[i].item;
            }
        }

        // return null if nothing hit
        return default(T);
    }

    bool CheckWeightChange()
    {
        bool r = false;
        foreach (G a in items)
        {
            if(a.weightHasChanged)
            {
                r = true;
                a.weightHasChanged = false;
            }
        }
        return r;
    }


    /// <summary>
    /// Each conversion is a fresh roll.
    /// </summary>
    public static implicit operator T(WeightedRandom<T, G> item)
    {
        return item.Roll();
    }
}


/// <summary>
/// The ScriptableObject version: roll state lives on the asset and is shared by everyone using it.
/// </summary>
public abstract class WeightedRandomScriptable<T, G> : ScriptableObject where G : WeightedItem<T>
{
    public List<G> items = new List<G>();
    public bool avoidPrevious = true;
    int previousIndex = -1;

    int totalWeight;
    int itemsCountBuffer;

    void Initialize()
    {
        totalWeight = 0;
        previousIndex = -1;

        // calculate cumulative weights
        foreach (G a in items)
        {
            totalWeight += a.weight;
            a.cumulativeWeight = totalWeight;
        }

        itemsCountBuffer = items.Count;
    }

    public T Roll()
    {
        int count = items.Count;
        // return null if items is empty
        if (count == 0) return default(T);
        // return only item
        if (count == 1) return items[0].item;

        // initialize on first roll or items have changed
        if (totalWeight == 0 || itemsCountBuffer != count || CheckWeightChange()) Initialize();

        return RollLoop(count);
    }

    T RollLoop(int count)
    {
        // roll
        float r = Random.Range(0, totalWeight);

        // find item in weight range
        for (int i = 0; i < count; i++)
        {
            if (r < items[i].cumulativeWeight)
            {
                // prevent identical items, unless no other item has weight
                if (avoidPrevious && previousIndex == i && items[i].weight < totalWeight)
                {
                    return RollLoop(count);
                }

                previousIndex = i;
                return items[i].item;
            }
        }

        // return null if nothing hit
        return default(T);
    }
    bool CheckWeightChange()
    {
        bool r = false;
        foreach (G a in items)
        {
            if(a.weightHasChanged)
            {
                r = true;
                a.weightHasChanged = false;
            }
        }
        return r;
    }

    public static implicit operator T(WeightedRandomScriptable<T, G> item)
    {
        return item.Roll();
    }

}
