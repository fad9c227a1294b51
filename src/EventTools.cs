namespace EventTools {
}
