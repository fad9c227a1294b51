using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The tutorial from the start program: Thorin (the player) against Balin, the loading screen's Tutorial button, then the
// intro and the countdown. The notification box's message is the label at NOTIFICATIONS_MESSAGE.
public class TutorialTests {
	const string ToTutorial = Play.ToLoading + "click DifficultySelectorTutorial\nwait 15\n";

	static string[] Messages(string output) {
		return Regex.Matches(output, @"label \(265,100 420x50\) ""([^""]*)""").Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void TheLessonsRunInOrderAsThePlayerFollowsThemAndEndOnTheCharacterSelection() {
		// Each lesson's keys when it asks for them: the computer's attack lands about 0.7 s after "Now!", a parry is a block
		// pressed in the last half of that, an evade a sidestep (up arrow) just before it.
		string output = Play.Run(ToTutorial
			+ "show\nkey C 1\nwait 4\nkey C 9\nshow\n"                                              // blocking: hold, hold while attacked
			+ "wait 5\nkey C 0.3\nwait 0.6\nshow\nwait 14.6\nkey C 0.3\n"                            // quick block, one while attacked
			+ "wait 6.333\nkey C 1\nwait 0.4\nkey C 1\nwait 0.4\nkey C 1\nwait 0.8\nshow\n"         // a series of three
			+ "wait 16.9\nkey C 1\nshow\nwait 0.6\nshow\nwait 6\nkey C 1\nwait 0.4\nshow\n"       // parry twice, in slow motion
			+ "wait 7.567\nkey Z 0.3\nwait 0.1\nshow\nwait 2.567\nkey X 0.3\n"                        // attacks: the computer parries
			+ "wait 17.633\nkey C 0.3\nshow\nkey X 0.3\nwait 0.4\nshow\n"                            // counter a parried attack
			+ "wait 23.633\nkey UpArrow 0.3\nwait 1.5\nshow\nwait 10.2\nkey UpArrow 0.3\nkey Z 0.3\nwait 0.1\nshow\n"  // evade, then counter one
			+ "wait 5.033\nshow\nwait 17\nshow");                                                      // wrap-up
		string[] order = { "Blocking is a defensive move. Hold the block key to defend yourself from attacks.", "Well done! You blocked every attack.",
			"Good job! Wait for the indicator to disappear before the next quick block.", "Perfect! 3", "Nice parry!", "That's the way to do it. Good job!",
			"To counter attack, press an attack key just after a successful block or parry. Try it a few times.", "Parried!", "That's where you should be.",
			"You evaded the attack and countered. Well done!", "That's all! Practise freely for a moment." };
		string[] shown = Messages(output).Distinct().ToArray();
		Assert.Equal(order, shown.Where(order.Contains));
		// Both fighters invulnerable (the counter knocks the computer down), music off and the HUD hidden, slow motion at a parry.
		int end = output.LastIndexOf("loading scene CharacterSelectionScreen");
		Assert.True(end > output.LastIndexOf("That's all!"));
		string fight = output.Substring(0, end);
		Assert.Contains("combatant Red Balin health 100 KnockDown", fight);
		Assert.DoesNotMatch(@"health (?!100 )|sound fightMusic|hud \(", fight);
		Assert.Matches(@"Thorin health 100 Parry [^>]*time scale 0\.2 ", fight);
		Assert.Matches(@"""Parried!""[^>]*time scale 0\.1 ", fight);
	}

	[Fact]
	public void TheBlockLessonWaitsWhileThePlayerLetsGoOrAttacksAndGoesOnOnceBlockIsHeld() {
		// Block held 3 s of the 6 s asked, then attack keys instead of block: the lesson says so and waits, then goes on.
		string output = Play.Run(ToTutorial + "key C 1\nwait 4\nkey C 3\nwait 0.5\nshow\nwait 5.5\nkey Z 0.3\nkey X 0.3\nwait 8\nshow\nkey C 8\nwait 1\nshow");
		Assert.Equal(new[] { "You let go of the block key too early.", "Hold the block key.", "Well done! You blocked every attack." }, Messages(output));
	}
}
