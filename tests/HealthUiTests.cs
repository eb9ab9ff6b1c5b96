/*
 * Checks the heart row of UI_Health and the floating bar of UI_MiniHealth against Health changes.
 * Hearts builds a heart prefab with the animator bools the UI sets, plus its material and colours.
 * Drawn reads each child back into a string through its shader colours. Bar parents a MiniHealth
 * object under a body with a red-to-green gradient.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HealthUiTests : SceneTest {
	static UI_Health Hearts(Health tracker = null) {
		GameObject heart = Make("Heart");
		heart.AddComponent<RectTransform>().sizeDelta = new Vector2(40, 30);
		heart.AddComponent<Image>();
		Animator animator = heart.AddComponent<Animator>();
		foreach (string name in new[] { "Has Heart", "Last Heart", "Update" }) animator.AddParameter(name, AnimatorControllerParameterType.Bool);
		UI_Health ui = Make("Hearts").AddComponent<UI_Health>();
		ui.heart = Engine.MakePrefab(heart);
		ui.BaseMat = new Material(Shader.Find("Heart"));
		ui.HeartColor = new ColorReference(Color.red);
		ui.HeartEmptyColor = new ColorReference(Color.black);
		ui.healthTracker = tracker;
		return ui;
	}

	// F full, H half, E empty; * marks the last heart.
	static string Drawn(UI_Health ui) => string.Concat(ui.transform.Cast<Transform>().Select(t => {
		// A non-red _G_Color means empty, and a red _B_Color means full. Anything else is half, so
		// one heart stands for two health points.
		Material m = t.GetComponent<Image>().material;
		return (m.GetColor("_G_Color") != Color.red ? "E" : m.GetColor("_B_Color") == Color.red ? "F" : "H") + (t.GetComponent<Animator>().GetBool("Last Heart") ? "*" : "");
	}));

	[Fact]
	public void HazardHittingThePlayerHalvesTheirLastHeart() {
		World();
		Player();
		UI_Health ui = Hearts();
		GameObject saw = Make("Saw", roomObjects, 3);
		saw.AddComponent<Rigidbody2D>().velocity = new Vector2(-10, 0);
		saw.AddComponent<BoxCollider2D>();
		saw.AddComponent<CollisionDamager>();
		Frames(1);
		// With no tracker given, the row follows the player. Three full hearts become
		// full-full-half after one point of damage from the saw.
		Assert.Equal("FFF*", Drawn(ui));
		Seconds(0.5f);
		Assert.Equal("FFH*", Drawn(ui));
	}

	[Fact]
	public void HeartsFollowHealthAndDropWithMaxHealth() {
		Health life = Make("Body").AddComponent<Health>();
		life.maxHealth = life.health = 7;
		UI_Health ui = Hearts(life);
		Frames(1);
		Assert.Equal("FFFH*", Drawn(ui));
		// The fourth heart sits at 3 × 40, the heart width set in Hearts.
		Assert.Equal(120, ui.transform.GetChild(3).localPosition.x, 0);
		life.Damage(2);
		// 7 - 2 = 5 points gives two full hearts and a half, and the last-heart mark moves onto
		// the half. Damage 9 clamps to 0, leaving four empties and no mark.
		Assert.Equal("FFH*E", Drawn(ui));
		life.Damage(9);
		Assert.Equal("EEEE", Drawn(ui));
		life.maxHealth = 4;
		life.Heal(4);
		Frames(1);
		// Lowering maxHealth to 4 drops the row to two hearts after a frame.
		Assert.Equal("FF*", Drawn(ui));
	}

	[Fact]
	public void MiniBarShowsDamageHidesAtFullHealthAndOutsideTheRoom() {
		World();
		Player();
		RoomManager other = Room(room.transform.parent.gameObject, "Room_2");
		Health enemy = Body("Enemy", roomObjects, villains, 4).GetComponent<Health>();
		Health away = Body("Away", other.roomObjectIndependentFolder, villains, 4).GetComponent<Health>();
		UI_MiniHealth bar = Bar(enemy), awayBar = Bar(away);
		ForceTrigger hold = Make("Hold").AddComponent<ForceTrigger>();
		bar.overrideHealthHider.actionables.Add(hold);
		Frames(1);
		GameObject shown = bar.transform.GetChild(0).gameObject;
		enemy.Damage(1);
		away.Damage(1);
		Assert.True(shown.activeSelf);
		Assert.False(awayBar.healthBar.gameObject.activeSelf);
		// 3 of 4 health fills 0.75 and takes that point of the gradient. At 1 of 4 the bar shows
		// plain red.
		Assert.Equal(0.75f, bar.healthBar.fillAmount);
		Assert.Equal(new Color(0.25f, 0.75f, 0), bar.healthBar.color);
		enemy.Damage(2);
		Assert.Equal(Color.red, bar.healthBar.color);
		enemy.MaxHeal();
		Time.timeScale = 0;
		// Time is frozen, yet the bar at full health still hides after about 1 s.
		Seconds(0.9f);
		Assert.True(shown.activeSelf);
		Seconds(0.2f);
		Assert.False(shown.activeSelf);
		// An active ForceTrigger in overrideHealthHider keeps the bar shown at full health.
		hold.active = true;
		Frames(1);
		Assert.True(shown.activeSelf);
		hold.active = false;
		Seconds(1.1f);
		Assert.False(shown.activeSelf);
	}

	[Fact]
	public void MiniBarStaysShownWhenHitSoonAfterAFullHeal() {
		World();
		Player();
		Health enemy = Body("Enemy", roomObjects, villains, 4).GetComponent<Health>();
		UI_MiniHealth bar = Bar(enemy);
		Frames(1);
		enemy.Damage(1);
		enemy.MaxHeal();
		Seconds(0.5f);
		enemy.Damage(1);
		Seconds(0.8f);
		// A hit 0.5 s after a full heal keeps the bar up 0.8 s later at 0.75 fill.
		Assert.Equal((true, 0.75f), (bar.transform.GetChild(0).gameObject.activeSelf, bar.healthBar.fillAmount));
	}

	static UI_MiniHealth Bar(Health body) {
		GameObject ui = Make("MiniHealth", body.gameObject);
		UI_MiniHealth bar = ui.AddComponent<UI_MiniHealth>();
		bar.healthBar = Make("Bar", ui).AddComponent<Image>();
		bar.healthGradient.colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) };
		return bar;
	}
}
