using UnityEngine;

public class ZtoYSorting : MonoBehaviour
{
    private bool flipToNegative = true;

    /// <summary>
    /// Higher y gets lower z, e.g. y 3 gives z -3.
    /// </summary>
    private void LateUpdate()
    {
        // change z based on y for sprite movement
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, flipToNegative ? -transform.localPosition.y : transform.localPosition.y);
    }
}
