/*
 * xUnit tests that drive the simulated engine through scene loads and check time scale, the
 * transition cutoff, which scene builders ran and in what order, and which objects survive. Each
 * test registers scene builders with Engine.AddScene, advances simulated time with Frames or
 * Seconds, and then asserts on a tuple of values.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneLoadTests : SceneTest {
	[Fact]
	public void LoadingALevelCoversPassesTheLoadingScreenAndReveals() {
		GameObject services = Make("Services");
		services.AddComponent<SceneIndependent>();
		SceneSignal signal = services.AddComponent<SceneSignal>();
		// The loading screen name matches the registered "Loading" scene, and the builders append
		// "L" and "V", so "LV" shows the loading scene was built before the level.
		signal.loadingScreen.value = "Loading";
		services.AddComponent<LoadManager>();
		services.AddComponent<TimeScaler>();
		Transition effect = (services.AddComponent<TransitionController>().transition = ScriptableObject.CreateInstance<Transition>());
		string built = "";
		Engine.AddScene("Loading", () => built += "L");
		Engine.AddScene("Level", () => built += "V");
		GameObject old = Make("Old");
		// One frame lets the services start before the sender asks for a load.
		Frames(1);
		old.AddComponent<SceneSignalSender>().Load("Level");
		Seconds(0.5f);
		// Half a second in, time is frozen, no scene has been built yet and the old object still
		// exists, while the cutoff sits partway through covering the screen.
		Assert.Equal((0f, "", true), (Time.timeScale, built, (bool)old));
		Assert.InRange(effect.cutoff.value, 0.3f, 0.7f);
		Seconds(3);
		// Three seconds later, time runs at normal speed again, the cutoff is back to 0, both
		// scenes were built in order, the old object is gone and the services object survived.
		Assert.Equal((1f, 0f, "LV", false, true), (Time.timeScale, effect.cutoff.value, built, (bool)old, (bool)services));
		Assert.Equal(("", "Level"), (signal.lastScene, SceneManager.GetActiveScene().name));
	}

	[Fact]
	public void ReloadingATitleThatHoldsItsOwnCopyOfTheServicesEndsRevealed() {
		// The effect is created outside the builder, so every copy of the services built by the
		// Title scene shares it, and the final assert reads the cutoff that the last copy left.
		Transition effect = ScriptableObject.CreateInstance<Transition>();
		Engine.AddScene("Loading", () => { });
		Engine.AddScene("Title", () => {
			GameObject services = Make("Services");
			services.AddComponent<SceneIndependent>();
			services.AddComponent<SceneSignal>().loadingScreen.value = "Loading";
			services.AddComponent<LoadManager>();
			services.AddComponent<TimeScaler>();
			services.AddComponent<TransitionController>().transition = effect;
		});
		SceneManager.LoadSceneAsync("Title");
		Frames(1);
		SceneSignal.Instance.ReloadScene();
		Seconds(4);
		Assert.Equal(("Title", 1f, 0f), (SceneManager.GetActiveScene().name, Time.timeScale, effect.cutoff.value));
	}

	[Fact]
	public void SceneIndependentKeepsItsRootAndDestroysLaterCopies() {
		GameObject root = Make("Root"), copy = null;
		Make("Keeper", root).AddComponent<SceneIndependent>();
		// The copy is made by the next scene's builder and is expected to be destroyed, while the
		// root that holds the first keeper on a child object is kept.
		Engine.AddScene("Next", () => (copy = Make("Copy")).AddComponent<SceneIndependent>());
		Frames(1);
		SceneManager.LoadSceneAsync("Next");
		Frames(1);
		Assert.True(root);
		Assert.False(copy);
	}

	[Fact]
	public void TransitionEffectsFillTheSheetAndBlit() {
		Transition effect = ScriptableObject.CreateInstance<Transition>();
		effect.cutoff.value = 0.25f;
		effect.distort.value = true;
		effect.material = new Material(Shader.Find("T"));
		var context = new PostProcessRenderContext { source = new RenderTexture(), destination = new RenderTexture() };
		new TransitionRenderer { settings = effect }.Render(context);
		// The sheet is looked up by the transition shader's name, not by the "T" shader given to
		// effect.material.
		PropertySheet sheet = context.propertySheets.Get(Shader.Find("Shader Graphs/TransitionShader"));
		// A cutoff of 0.25 passes straight through, distort set to true shows up as 1, and _Fade
		// is expected to be 1.
		Assert.Equal((0.25f, 1f, 1f), (sheet.properties.GetFloat("_Cutoff"), sheet.properties.GetFloat("_Fade"), sheet.properties.GetFloat("_Distort")));
		Assert.Equal((context.source, context.destination, sheet.material), context.command.blits[0]);
		GameObject camera = Make("Camera");
		camera.AddComponent<SimpleBlit>().TransitionMaterial = effect.material;
		RenderTexture screen = new RenderTexture();
		// OnRenderImage is invoked directly with a source and a destination, and the assert checks
		// that the destination was blitted with the transition material.
		camera.SendMessage("OnRenderImage", new[] { new RenderTexture(), screen });
		Assert.Same(effect.material, screen.blitMaterial);
	}
}
