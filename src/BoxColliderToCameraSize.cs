using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class BoxColliderToCameraSize : MonoBehaviour
{
	BoxCollider2D boxCollider;
	public Vector2 sizeOffset;

	Vector2 currentScreenSize;
	void Awake()
	{
		boxCollider = GetComponent<BoxCollider2D>();

		currentScreenSize = new Vector2(Camera.main.scaledPixelWidth, Camera.main.scaledPixelHeight);

		SetSize();
	}

	// Update is called once per frame
	void Update()
	{
		// Resizes only on pixel size changes, not when the camera moves.
		if (Camera.main.scaledPixelWidth != currentScreenSize.x
			|| Camera.main.scaledPixelHeight != currentScreenSize.y)
		{
			SetSize();
		}
	}
	void SetSize()
	{
		currentScreenSize = new Vector2(Camera.main.scaledPixelWidth, Camera.main.scaledPixelHeight);
		Vector2 cameraEdge = Camera.main.ScreenToWorldPoint(currentScreenSize) - Camera.main.transform.position;

		// Doubles the top-right corner's offset from the camera. Example: ortho size 5 at 16:9 gives 17.78 x 10.
		boxCollider.size = (cameraEdge * 2) + sizeOffset;
	}
}
