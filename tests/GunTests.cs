using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class GunTests : SceneTest {
	[Fact]
	public void HeldFireButtonShootsBulletsThatDamageTheEnemy() {
		World();
		GameObject player = Player(-3, 0);
		Gun gun = AddGun(player, BulletPrefab());
		Health enemy = Body("Enemy", roomObjects, villains, 2, 3, 0).GetComponent<Health>();
		Frames(1);
		Vector3 aim = Camera.main.WorldToScreenPoint(enemy.transform.position);
		Mouse.current.position.Set(new Vector2(aim.x, aim.y));
		Mouse.current.leftButton.Press();
		Seconds(0.3f);
		Assert.Single(gun.activeBullets);
		Seconds(0.5f);
		Assert.Equal(1, enemy.health);
	}
}
