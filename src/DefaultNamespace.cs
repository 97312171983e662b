// UnitBase, UnitTarget and DefaultUnitVisual import this namespace; the types they use from it
// are global, so only the namespace itself has to exist.
namespace DefaultNamespace
{
}
