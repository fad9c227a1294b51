// Project namespace missing from the first commit: ElementSorter and HUDUtils import it; they take nothing from it.
namespace StickyUtils {
}
