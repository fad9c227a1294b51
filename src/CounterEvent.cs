/// <summary>
/// What happens to a parry or counter window. MobPunish is PlayerHints' name for Opened.
/// </summary>
public enum CounterEvent {
	Opened,
	Used,
	Lost,
	MobPunish = Opened
}
