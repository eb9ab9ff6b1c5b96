/// <summary>
/// Kinds of damage; Health.vulnerableDamageTypes masks them.
/// </summary>
[System.Flags]
public enum DamageTypes {
	none = 0,
	projectile = 1,
	explosion = 2
}
