/*
 * Hides every child on Awake, then, if randomizeOnAwake is set, shows one of them. That child is
 * forceChildIndex when it is a valid index, otherwise a random one; the integer Random.Range
 * excludes its upper bound, so every child can be picked.
 */
using UnityEngine;

public class ChildRandomizer : MonoBehaviour
{
    public bool randomizeOnAwake = true;
    public bool overridePrevious = true;
    public int forceChildIndex = -1;
    Transform[] children;
    Transform currentChild;

    private void Awake()
    {
        children = Extensible.GetChildren(transform);

        foreach (Transform child in children)
            child.gameObject.SetActive(false);

        if (randomizeOnAwake)
            RandomizeChild();
    }

    void RandomizeChild()
    {
        if (forceChildIndex >= 0 && forceChildIndex < children.Length)
            SetChild(forceChildIndex);
        else
            SetChild(Random.Range(0, children.Length));
    }

    void SetChild(int index)
    {
        // Once a child is shown and overridePrevious is off, later calls change nothing.
        if (currentChild && !overridePrevious)
            return;

        foreach (Transform child in children)
            child.gameObject.SetActive(false);          

        currentChild = children[index];
        currentChild.gameObject.SetActive(true);
    }
}
