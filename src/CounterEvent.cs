// Project class missing from the first commit: what happens to a parry or counter window.
public enum CounterEvent {
	Opened,
	Used,
	Lost,
	MobPunish
}
