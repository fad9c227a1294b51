// Project namespace missing from the first commit: Scoring and ScoringDisplay import it; they take nothing from it.
namespace EventTools {
}
