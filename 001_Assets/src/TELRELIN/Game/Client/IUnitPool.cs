/*
 * Minimal depot contract: Pop hands out a unit, Push takes one back.
 */
namespace TELRELIN.Game.Client
{
    public interface IUnitDepot<T>
    {
        T Pop();
        void Push(T unit);
    }
}
