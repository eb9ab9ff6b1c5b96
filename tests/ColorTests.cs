/*
 * Checks colour components. These are a state machine that picks a colour from whichever
 * actionable state is active, followers that copy its material colour, references that paint
 * sprites, tilemaps, lights and the camera background, a sorting-layer setter, and a space-key
 * colour shift. Colours are read from each renderer's own material instance, so the tests can tell
 * per-object colours apart from the shared base material.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using Xunit;

public class ColorTests : SceneTest {
	/// <summary>
	/// Reads the colour from the renderer's own material, which is a per-object instance rather
	/// than the shared one.
	/// </summary>
	static Color R(GameObject go) => go.GetComponent<Renderer>().material.GetColor("_R_Color");

	[Fact]
	public void LastActiveStateWinsInTheRenderersOwnMaterialAndFollowerCopiesIt() {
		GameObject lamp = Make("Lamp"), glow = Make("Glow", lamp);
		lamp.AddComponent<SpriteRenderer>();
		glow.AddComponent<SpriteRenderer>();
		ColorMachine colors = lamp.AddComponent<ColorMachine>();
		glow.AddComponent<FollowColorMachine>();
		CollisionActionableBehaviour a = Make("Switch").AddComponent<CollisionActionableBehaviour>();
		ForceTrigger b = Make("B").AddComponent<ForceTrigger>();
		// Two states: white driven by the collision switch and black by the forced trigger. The
		// test expects the later state in the list to win while both are active.
		colors.colorStates.Add(new ActionableColorState(Color.white, Color.white, Color.white, a));
		colors.colorStates.Add(new ActionableColorState(Color.black, Color.black, Color.black, b));
		a.Simulate(null, Vector2.zero, true);
		b.active = true;
		Frames(1);
		Assert.Equal((Color.black, Color.black), (R(lamp), R(glow)));
		b.active = false;
		Frames(1);
		Assert.Equal((Color.white, Color.white), (R(lamp), R(glow)));
		a.Simulate(null, Vector2.zero, true);
		Frames(1);
		// With neither state active the test expects red on both renderers, while the shared base
		// material stays clear.
		Assert.Equal((Color.red, Color.red), (R(lamp), R(glow)));
		Assert.Equal(Color.clear, colors.baseMaterial.GetColor("_R_Color"));
		// The test expects transparency above 1 to be stored as 1.
		colors.SetTransparency(1.5f);
		Assert.Equal(1, lamp.GetComponent<Renderer>().material.GetFloat("_Alpha"));
	}

	[Fact]
	public void ReferencesPaintBackgroundSpriteTilemapLightAndSortingOnEnable() {
		World();
		Player();
		ColorReference paint = new ColorReference(Color.blue);
		GameObject go = Make("Painted");
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		Tilemap map = go.AddComponent<Tilemap>();
		Light2D light = go.AddComponent<Light2D>();
		SpriteRendererColorToReference follow = go.AddComponent<SpriteRendererColorToReference>();
		// The chained assignment hands one ColorReference to all three followers, so a single
		// change reaches every one of them.
		follow.color = go.AddComponent<TileMapColorToReference>().color = go.AddComponent<BGColorToReference>().color = paint;
		follow.continuallyUpdate = true;
		go.AddComponent<SetColorReferece_Light2D>().colorReference = paint;
		SetSortingLayer layer = go.AddComponent<SetSortingLayer>();
		layer.sortingLayerName = "UI";
		layer.sortingOrder = 3;
		Frames(1);
		Assert.Equal((Color.blue, Color.blue, Color.blue), (map.color, light.color, Camera.main.backgroundColor));
		Assert.Equal(("UI", 3), (sprite.sortingLayerName, sprite.sortingOrder));
		// Only the sprite follower has continuallyUpdate set, so it alone turns red. The tilemap
		// and the light keep the blue they took on enable.
		paint.value = Color.red;
		Frames(1);
		Assert.Equal((Color.red, Color.blue, Color.blue), (sprite.color, map.color, light.color));
	}

	[Fact]
	public void SpaceCyclesTheColourShift() {
		GameObject a = Make("A"), b = Make("B");
		a.AddComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
		a.AddComponent<ColorShiftScript>();
		b.AddComponent<SpriteRenderer>();
		b.AddComponent<test2>();
		// Both objects start red and each space tap moves them through blue, green and yellow,
		// then back to red. The object with ColorShiftScript also has its shader swapped to
		// Shaders/ColorShift.
		foreach (Color c in new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.red }) {
			Frames(1);
			Assert.Equal((c, c), (a.GetComponent<Renderer>().material.GetColor("_ColorMod"), b.GetComponent<Renderer>().material.GetColor("_ColorMod")));
			Assert.Equal("Shaders/ColorShift", a.GetComponent<Renderer>().material.shader.name);
			Keyboard.current.spaceKey.Press();
			Keyboard.current.spaceKey.Release();
		}
	}
}
