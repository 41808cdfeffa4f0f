// Stand-in for the Doozy UI package's Doozy.Engine namespace: GameManager names it in a using
// directive but uses nothing from it, so the namespace is empty.
namespace Doozy.Engine
{
}
