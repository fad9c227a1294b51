// Stand-in for the CnControls namespace: AI_Die names it in a using but calls nothing in it.
namespace CnControls {
	internal static class Placeholder {
	}
}
