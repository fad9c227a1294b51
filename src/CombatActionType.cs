/// <summary>
/// Combat actions from None (0); HorizontalCounter and VerticalCounter reuse the CounterHorizontal
/// and CounterVertical values.
/// </summary>
public enum CombatActionType {
	None = 0,
	AttackHorizontal,
	AttackVertical,
	PowerAttackHorizontal,
	PowerAttackVertical,
	CounterHorizontal,
	CounterVertical,
	EvadedCounter,
	Block,
	Parry,
	Evade,
	Sidestep,
	TakeHit,
	KnockDown,
	HorizontalCounter = CounterHorizontal,
	VerticalCounter = CounterVertical
}
