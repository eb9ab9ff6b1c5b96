/*
 * Tests for switches, doors, a bridge, force triggers, funnelers, pressure pads and levers in the
 * simulated physics world. Switches are wired to doors through a SignalOnAction listener, and each
 * test advances frames or seconds and then asserts the resulting state. Several tests trace bodies
 * moving at fixed speeds so that contact starts and ends at known times.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using Xunit;

public class SwitchTests : SceneTest {
	/// <summary>
	/// Every component made this way sits on a new root object at (x, y) with a BoxCollider2D
	/// beside it.
	/// </summary>
	static T Add<T>(string name, float x = 0, float y = 0) where T : Component {
		GameObject go = Make(name, null, x, y);
		go.AddComponent<BoxCollider2D>();
		return go.AddComponent<T>();
	}

	[Fact]
	public void ShotToggleSwitchOpensDoorAndShotAgainClosesIt() {
		World();
		AddGun(Player(-3, 0), BulletPrefab());
		GameObject button = Make("Switch", roomObjects, 3, 0);
		// A static body keeps the switch in place when the bullet hits it.
		button.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
		button.AddComponent<BoxCollider2D>();
		CollisionActionableBehaviour hit = button.AddComponent<CollisionActionableBehaviour>();
		Door door = Add<Door>("Door", 0, 3);
		SignalOnAction signal = door.gameObject.AddComponent<SignalOnAction>();
		signal.listener.actionables.Add(hit);
		// The door receives AddSignal on every frame the switch is active.
		signal.duringSignal.AddListener(door.AddSignal);
		Frames(1);
		for (int shot = 0; shot < 2; shot++) {
			EntityTests.FireAt(button.transform.position);
			Frames(5);
			Mouse.current.leftButton.Release();
			Seconds(1);
			// The first shot turns the switch on, opens the door and disables its collider, and
			// the second shot reverses all three.
			Assert.Equal((shot == 0, shot == 0, shot == 1), (hit.isActive, door.open, door.collider.enabled));
		}
	}

	[Fact]
	public void SignalledDoorRevertsToggledStays() {
		Door door = Add<Door>("Door");
		// With two signals required, a single AddSignal in a frame leaves the door shut, while
		// five in one frame open it.
		door.signalStrengthRequired = 2;
		int opens = 0, closes = 0;
		door.onDoorOpen.AddListener(() => opens++);
		door.onDoorClose.AddListener(() => closes++);
		Frames(1);
		door.AddSignal();
		Frames(1);
		Assert.False(door.open);
		for (int i = 0; i < 4; i++) door.AddSignal();
		Frames(1);
		Assert.Equal((true, false), (door.open, door.collider.enabled));
		Frames(1);
		// With no signal in the following frame, a signalled door closes again.
		Assert.Equal((false, true), (door.open, door.collider.enabled));
		door.Toggle();
		Frames(2);
		door.SetDoor(true);
		// The opens come from the signals and from Toggle, and the close from the revert;
		// SetDoor(true) on a door that is already open adds no third open.
		Assert.Equal((true, 2, 1), (door.open, opens, closes));
	}

	[Fact]
	public void BridgeRetractsAndExtends() {
		GameObject go = Make("Bridge");
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		sprite.size = new Vector2(1, 3);
		Bridge bridge = go.AddComponent<Bridge>();
		int opens = 0;
		bridge.onDoorOpen.AddListener(() => opens++);
		Frames(1);
		bridge.SetDoor(true);
		// The second SetDoor(true) is a repeat and still yields only one open event.
		bridge.SetDoor(true);
		Frames(5);
		// Five frames in, the bridge sprite is shrinking from 3 but not yet gone, and the collider
		// stays on until it has fully retracted.
		Assert.InRange(sprite.size.y, 1, 2.5f);
		Assert.True(box.enabled);
		Seconds(0.3f);
		Assert.Equal((0f, false, 1), (sprite.size.y, box.enabled, opens));
		bridge.Toggle();
		Seconds(0.3f);
		Assert.Equal((3f, true), (sprite.size.y, box.enabled));
	}

	[Fact]
	public void ForceTriggerPushesWhileActiveReversed() {
		ForceTrigger wind = Add<ForceTrigger>("Wind");
		wind.GetComponent<Collider2D>().isTrigger = true;
		wind.transform.localScale = new Vector3(10, 10, 1);
		Rigidbody2D crate = Add<Rigidbody2D>("Crate");
		// The crate is rotated 90 degrees, yet the assert expects a push purely along +x.
		crate.transform.rotation = Quaternion.Euler(0, 0, 90);
		Frames(3);
		Assert.Equal(Vector2.zero, crate.velocity);
		wind.active = true;
		Frames(2);
		Vector2 pushed = crate.velocity;
		Assert.True(pushed.x > 0 && pushed.y == 0);
		wind.Reverse();
		Frames(3);
		Assert.True(crate.velocity.x < pushed.x);
	}

	[Fact]
	public void SignalOnActionThroughFunneler() {
		ForceTrigger a = Make("A").AddComponent<ForceTrigger>(), b = Make("B").AddComponent<ForceTrigger>();
		Actionable_Funneler both = Make("Both").AddComponent<Actionable_Funneler>();
		both.actionableBehaviours.actionables.AddRange(new ActionableBehaviour[] { a, b });
		Actionable_Funneler none = Make("None").AddComponent<Actionable_Funneler>();
		SignalOnAction signal = Make("Signal").AddComponent<SignalOnAction>();
		signal.listener.actionables.Add(both);
		Signaler end = new Signaler { uEvent = new UnityEvent() };
		signal.onEndSignal.AddListener(end.Signal);
		int starts = 0, during = 0, ends = 0;
		signal.onStartSignal.AddListener(() => starts++);
		signal.duringSignal.AddListener(() => during++);
		end.uEvent.AddListener(() => ends++);
		Frames(1);
		a.active = true;
		Frames(1);
		b.active = true;
		Frames(3);
		a.active = false;
		Frames(2);
		// The counts match a funneler that is active only while both a and b are on: three frames
		// with both on give three duringSignal calls, and onEndSignal reaches the Signaler's event
		// once. The empty funneler stays inactive.
		Assert.Equal((1, 3, 1, false), (starts, during, ends, none.isActive));
	}

	[Fact]
	public void PadOnWhileFastListedBodyTouches() {
		CollisionActionableBehaviour pad = Add<CollisionActionableBehaviour>("Pad");
		pad.GetComponent<BoxCollider2D>().size = new Vector2(1, 10);
		pad.isToggle = false;
		pad.velocityThreshold = 3;
		// Slow is listed but moves at 1, below the threshold of 3. Other moves at 5 but is not
		// listed, and Fast is both listed and fast, so only Fast should switch the pad on.
		Rigidbody2D slow = Add<Rigidbody2D>("Slow", -1.4f, 2), other = Add<Rigidbody2D>("Other", -1.5f), fast = Add<Rigidbody2D>("Fast", -4, -2);
		(slow.velocity, other.velocity, fast.velocity) = (Vector2.right, 5 * Vector2.right, 5 * Vector2.right);
		pad.colliderThreshold.AddRange(new[] { slow.GetComponent<Collider2D>(), fast.GetComponent<Collider2D>() });
		int hits = 0;
		pad.onCollision.AddListener(() => hits++);
		// Fast starts at -4 at speed 5 and first touches the pad at x = -1 after 0.6 s, so it is
		// still clear at 0.56 s, on the pad by 0.8 s, and past it (beyond x = 1) by 1.2 s.
		Seconds(0.56f);
		Assert.False(pad.isActive);
		Seconds(0.24f);
		Assert.True(pad.isActive);
		Seconds(0.4f);
		Assert.False(pad.isActive);
		pad.Simulate(slow.GetComponent<Collider2D>(), Vector2.zero, true);
		Assert.Equal((false, 2), (pad.isActive, hits));
	}

	[Fact]
	public void LeverHoldsAndResetsUnlessComplete() {
		World();
		Collider2D hand = Player().GetComponent<Collider2D>();
		CollisionActionableBehaviour lever = Make("Lever", roomObjects).AddComponent<CollisionActionableBehaviour>();
		lever.allowTurnOff = false;
		Frames(1);
		// While turning off is disallowed, a second touch leaves the lever on.
		lever.Simulate(hand, Vector2.zero);
		lever.Simulate(hand, Vector2.zero);
		Assert.True(lever.isActive);
		lever.allowTurnOff = true;
		lever.Simulate(hand, Vector2.zero);
		Assert.False(lever.isActive);
		for (int pass = 0; pass < 2; pass++) {
			lever.Simulate(hand, Vector2.zero);
			room.roomComplete = pass == 1;
			// A room reset turns the lever back off unless the room is marked complete.
			RoomProperties.Instance.RoomReset(room);
			Assert.Equal(pass == 1, lever.isActive);
		}
	}

	[Fact]
	public void PlateStaysOnUntilLastBodyLeaves() {
		CollisionActionableBehaviour plate = Add<CollisionActionableBehaviour>("Plate");
		plate.isToggle = false;
		// Bodies pass through, so the player walks over the plate while the box rests on it.
		Rigidbody2D box = Add<Rigidbody2D>("Box"), player = Add<Rigidbody2D>("Player", -2);
		player.velocity = 5 * Vector2.right;
		// After 0.7 s the player is at x = 1.5 and has left the plate, so the plate stays on only
		// because of the box.
		Seconds(0.7f);
		Assert.True(plate.isActive);
		box.velocity = 5 * Vector2.left;
		// The box reaches x = -1.5 and clears the plate, so no body is left on it.
		Seconds(0.3f);
		Assert.False(plate.isActive);
	}
}
