/*
 * Covers loose helpers: weighted drop tables and strings, aim-driven animators, state-driven
 * effects, animator value forcing, sprite nodes, setup components and sound routing. Several tests
 * read AudioSource.played on a Speaker holding an SFXReceiver to see which clips arrived.
 */
using PowerTools;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using P = UnityEngine.AnimatorControllerParameterType;

public class MiscTests : SceneTest {
	/// <summary>
	/// Empty subclass so the singleton base can be tested.
	/// </summary>
	class Config : SingletonScriptableObject<Config> { }

	/// <summary>
	/// Makes a trigger pickup and turns it into a prefab, while returning the scene instance's
	/// Powerup.
	/// </summary>
	static Powerup Pickup(string name) {
		GameObject g = Make(name);
		g.AddComponent<BoxCollider2D>().isTrigger = true;
		Powerup p = g.AddComponent<Powerup>();
		Engine.MakePrefab(g);
		return p;
	}

	[Fact]
	public void DropTableRollsByWeightAndThePlayerCollectsTheDrop() {
		World();
		Player();
		Powerup heart = Pickup("Heart");
		PowerupDropTable table = ScriptableObject.CreateInstance<PowerupDropTable>();
		table.avoidPrevious = false;
		table.items.Add(new PowerupDrop { item = heart, m_weight = 3 });
		table.items.Add(new PowerupDrop { item = Pickup("Coin") });
		int hearts = 0;
		// The heart weighs 3 and the coin keeps its default, so about 300 of 400 rolls should be
		// hearts.
		for (int i = 0; i < 400; i++) if (table.Roll() == heart) hearts++;
		Assert.InRange(hearts, 270, 330);
		table.avoidPrevious = true;
		table.items[1].weight = 0;
		// With the coin's weight at 0, avoidPrevious still returns the heart twice, since it is
		// the only choice.
		Assert.Equal(new[] { heart, heart }, new[] { table.Roll(), table.Roll() });
		Frames(1);
		// Casting the table rolls a drop. The copy spawns on the player, is collected once and is
		// destroyed.
		Powerup drop = Object.Instantiate((Powerup)table);
		int collected = 0;
		drop.onCollect.AddListener(() => collected++);
		Frames(2);
		Assert.Equal(1, collected);
		Assert.False(drop);
	}

	[Fact]
	public void WeightedStringNeverRepeatsWithAvoidPreviousAndFollowsWeightChanges() {
		var words = new WeightedRandomString();
		// An empty list rolls null, and a single item repeats.
		Assert.Null(words.Roll());
		words.items.Add(new WeightedString { item = "a" });
		Assert.Equal("aa", words.Roll() + words.Roll());
		words.items.Add(new WeightedString { item = "b" });
		// Casting to string rolls once, so with two items no roll repeats the one before it. Once
		// a's weight is 0, b repeats every time.
		string Rolls() { string rolls = ""; for (int i = 0; i < 20; i++) rolls += (string)words; return rolls; }
		string mixed = Rolls();
		Assert.DoesNotContain("aa", mixed);
		Assert.DoesNotContain("bb", mixed);
		words.items[0].weight = 0;
		Assert.Equal(new string('b', 20), Rolls());
	}

	static Animator Aimed(GameObject g) {
		Animator animator = g.AddComponent<Animator>();
		animator.AddParameter("ControlsAimX", P.Float);
		animator.AddParameter("ControlsAimY", P.Float);
		return animator;
	}

	[Fact]
	public void AimingTurnsTheAnimatorsAndTheShotSprite() {
		World();
		GameObject player = Player();
		Bullet bullet = BulletPrefab();
		bullet.bulletSprite.gameObject.AddComponent<RotateSpriteToDirectionalBehaviour>().directionalBehaviour = bullet;
		Gun gun = AddGun(player, bullet);
		player.AddComponent<AnimatorRotator>().animator = Aimed(player);
		Animator arm = Aimed(Make("Arm", player));
		arm.gameObject.AddComponent<FollowAnimatorParams>();
		Frames(1);
		// The cursor is held above the centre. The arm copies ControlsAimY = 1 from the player's
		// animator, and the shot sprite's right axis points up.
		Mouse.current.position.Set(new Vector2(960, 1000));
		Mouse.current.leftButton.Press();
		Frames(2);
		Assert.Equal(1, arm.GetFloat("ControlsAimY"));
		Assert.Equal(1, gun.activeBullets[0].bulletSprite.transform.right.y, 4);
	}

	static AudioSource Speaker() {
		AudioSource speaker = Make("SFX").AddComponent<AudioSource>();
		speaker.gameObject.AddComponent<SFXReceiver>();
		return speaker;
	}

	[Fact]
	public void EffectsPlayOnStateEventsOnlyWhilePlayEffectsIsSet() {
		AudioSource speaker = Speaker();
		CameraShake shake = Make("Shake").AddComponent<CameraShake>();
		Animator animator = Make("Body").AddComponent<Animator>();
		animator.gameObject.AddComponent<AudioSender>();
		animator.AddParameter("PlayEffects", P.Bool);
		Effect effect = ScriptableObject.CreateInstance<Effect>();
		effect.soundEffect = new AudioClip();
		effect.cameraShake = 4;
		effect.eventOnStates = Effect.StateEvents.enter | Effect.StateEvents.exit;
		animator.AddBehaviour(effect);
		Frames(1);
		animator.Play("A");
		// These changes happen while PlayEffects is false and make no sound.
		animator.Play("B");
		Assert.Empty(speaker.played);
		animator.SetBool("PlayEffects", true);
		// Playing A from B is an exit and an enter, which matches the two flags set, so the clip
		// arrives twice.
		animator.Play("A");
		Assert.Equal(new[] { effect.soundEffect, effect.soundEffect }, speaker.played);
		Assert.NotEqual(Vector3.zero, shake.transform.localPosition);
	}

	static StringReference S(string name) => new StringReference { value = name };

	[Fact]
	public void RandomStartAndForcedValuesApplyOnce() {
		Animator animator = Make("Body").AddComponent<Animator>();
		animator.AddParameter("Open", P.Bool);
		animator.AddParameter("Level", P.Int);
		var start = ScriptableObject.CreateInstance<AnimBehaviourStartAtRandomTime>();
		start.randomSpeedOffset = 0.4f;
		animator.AddBehaviour(start);
		ForceAnimatorValues force = Make("Force").AddComponent<ForceAnimatorValues>();
		force.animator = animator;
		force.bools.Add(new NamedBool { name = S("Open"), value = true });
		force.floats.Add(new NamedFloat { name = S("Open") });
		force.ints.Add(new NamedInt { name = S("Level"), value = 2 });
		force = Object.Instantiate(Engine.MakePrefab(force.gameObject)).GetComponent<ForceAnimatorValues>();
		Frames(1);
		animator.Play("Idle");
		float speed = animator.speed;
		animator.Play("Run");
		// The random speed lands within 0.8 to 1.2 and is set once. Playing Run keeps it.
		Assert.InRange(speed, 0.8f, 1.2f);
		Assert.NotEqual(1, speed);
		Assert.Equal((speed, true, 2), (animator.speed, animator.GetBool("Open"), animator.GetInteger("Level")));
		animator.SetBool("Open", false);
		force.enabled = false;
		// Re-enabling the forcer applies its values again.
		force.enabled = true;
		Assert.True(animator.GetBool("Open"));
	}

	[Fact]
	public void AttachedPartsFollowTheirNodeAndBodiesSortByHeight() {
		GameObject body = Make("Body", null, 1, 2);
		body.AddComponent<SpriteAnimNodes>().nodes[2] = new Vector2(0.5f, 1);
		SpriteRenderer bodySprite = body.AddComponent<SpriteRenderer>();
		body.AddComponent<ZtoYSorting>();
		GameObject hat = Make("Hat", body);
		SpriteRenderer hatSprite = hat.AddComponent<SpriteRenderer>();
		hat.AddComponent<AttachNode>().node = 2;
		Frames(1);
		// The body at (1, 2) with node (0.5, 1) puts the hat at (1.5, 3). Its z of -2 is the
		// negative of the body's y.
		Assert.Equal(new Vector3(1.5f, 3, -2), hat.transform.position);
		bodySprite.flipX = true;
		Frames(1);
		Assert.True(hatSprite.flipX);
		// Flipping the body flips the hat and mirrors the node's x, so the hat moves to 1 - 0.5.
		Assert.Equal(new Vector3(0.5f, 3, -2), hat.transform.position);
	}

	[Fact]
	public void SetupHelpersPickAChildMarkCompositesAndFindTheAsset() {
		Assert.Null(Config.Instance);
		Config config = ScriptableObject.CreateInstance<Config>();
		ScriptableObject.CreateInstance<Config>();
		// Instance is null until one exists. The first created stays the instance.
		Assert.Same(config, Config.Instance);
		GameObject rocks = Make("Rocks"), forced = Make("Forced");
		for (int i = 0; i < 3; i++) { Make("Rock", rocks); Make("Rock", forced); }
		rocks.AddComponent<ChildRandomizer>();
		forced.AddComponent<ChildRandomizer>().forceChildIndex = 2;
		BoxCollider2D wall = Make("Wall").AddComponent<BoxCollider2D>();
		wall.gameObject.AddComponent<UsedByCompositeOnEnable>();
		Frames(1);
		// The randomizer leaves exactly one child active. The forced index picks child 2.
		Assert.Single(rocks.GetComponentsInChildren<Transform>(), t => t.parent && t.gameObject.activeSelf);
		Assert.True(forced.transform.GetChild(2).gameObject.activeSelf && !forced.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(wall.usedByComposite);
	}

	[Fact]
	public void ABulletsSoundsReachTheSFXReceiver() {
		World();
		AudioSource speaker = Speaker();
		GameObject player = Player(-3, 0);
		Bullet bullet = BulletPrefab();
		AudioClip shot = bullet.gunShotSFX = new AudioClip(), ping = new AudioClip();
		bullet.bulletPingSFX = ScriptableObject.CreateInstance<AudioClipGroup>();
		bullet.bulletPingSFX.clips.Add(ping);
		AddGun(player, bullet, 5);
		Body("Enemy", roomObjects, villains, 5, 3, 0);
		Frames(1);
		Mouse.current.position.Set(new Vector2(1500, 540));
		Mouse.current.leftButton.Press();
		Seconds(1);
		// The gun shot plays first, then a ping from the group when the bullet hits the enemy at x
		// = 3.
		Assert.Equal(new[] { shot, ping }, speaker.played);
	}

	[Fact]
	public void DelayedSoundsWaitInScaledTimeAndDisabledReceiversHearNothing() {
		Make("GM").AddComponent<GM_ClassUpdater>();
		AudioSource speaker = Speaker();
		AudioClip clip = new AudioClip();
		var sender = new AudioSenderScript();
		Frames(1);
		// A 0.5 s delay at half time scale takes 1 s, so nothing plays by 0.9 s and one clip by
		// 1.1 s. The empty group adds nothing.
		sender.PlaySound(clip, 0.5f);
		sender.PlaySound(ScriptableObject.CreateInstance<AudioClipGroup>());
		Time.timeScale = 0.5f;
		Seconds(0.9f);
		Assert.Empty(speaker.played);
		Seconds(0.2f);
		Assert.Single(speaker.played);
		speaker.GetComponent<SFXReceiver>().enabled = false;
		// A disabled receiver gets nothing.
		sender.PlaySound(clip);
		Assert.Single(speaker.played);
	}
}
