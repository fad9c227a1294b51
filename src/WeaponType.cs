/// <summary>
/// The kind of weapon; it picks a fighter's impact sounds.
/// </summary>
public enum WeaponType {
	Sword,
	Axe
}
