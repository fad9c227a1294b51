namespace StickyUtils {
}
