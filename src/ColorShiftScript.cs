/*
 * Makes sure the renderer uses the ColorShift material from Resources. It then pushes one of four
 * colors to _ColorMod every frame, and Space cycles which one.
 */
using UnityEngine;

public class ColorShiftScript : MonoBehaviour
{
    Renderer rend;
    Shader shader;
    public int num;
    // Start is called before the first frame update
    protected void Start()
    {
        rend = GetComponent<Renderer>();
        shader = Resources.Load<Shader>("Shaders/ColorShift");

        // Shaders are compared by name, and the material is swapped only when they differ. Reading
        // rend.material gives this renderer its own material instance.
        if (rend.material.shader.name != shader.name)
        {
            Debug.Log("Changed");
            rend.material = Resources.Load<Material>("Shaders/ColorShift");

        }


    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Wraps 3 back to 0. A larger inspector value such as 5 also jumps to 0, while a
            // negative value counts upward.
            num = num < 3 ? num + 1 : 0;
        }
        // The color is applied every frame, not only when num changes. A value outside 0–3 matches
        // no case and leaves the last color.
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
