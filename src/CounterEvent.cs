// Project class missing from the first commit: what happens to a parry or counter window. PlayerHints names the
// opening MobPunish (the chance to punish), one value under two names.
public enum CounterEvent {
	Opened,
	Used,
	Lost,
	MobPunish = Opened
}
