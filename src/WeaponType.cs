// Project class missing from the first commit: the kind of weapon, which picks a fighter's impact sounds.
public enum WeaponType {
	Sword,
	Axe
}
