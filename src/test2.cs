/*
 * Cycles the same four colors as ColorShiftScript with Space. It builds a fresh material from a
 * shader found by name at Start and applies the color in LateUpdate.
 */
using UnityEngine;

public class test2 : MonoBehaviour
{
    Renderer rend;
    Shader shader;
    public int num;
    // Start is called before the first frame update
    protected void Start()
    {
        rend = GetComponent<Renderer>();
        shader = Shader.Find("Shaders/ColorShift");
        Material material = new Material(shader);
        // The new material replaces whatever the renderer had, so every object with this component
        // gets its own.
        rend.material = material;
    }

    // The material made in Start belongs to this component alone.
    void OnDestroy()
    {
        if (rend) Destroy(rend.material);
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Wraps 3 back to 0, and a larger inspector value also jumps to 0.
            num = num < 3 ? num + 1 : 0;
        }
        // The color is applied every frame. A value outside 0–3 matches no case and leaves the
        // last color.
        switch (num)
        {
            case 0:
                ChangeColor(Color.red);
                break;
            case 1:
                ChangeColor(Color.blue);
                break;
            case 2:
                ChangeColor(Color.green);
                break;
            case 3:
                ChangeColor(Color.yellow);
                break;
        }
    }

    protected void ChangeColor(Color color)
    {
        rend.material.SetColor("_ColorMod", color);
    }
}
