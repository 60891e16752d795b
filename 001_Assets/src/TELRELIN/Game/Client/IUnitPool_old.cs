/*
 * Like IUnitDepot, plus reading and setting a count.
 */
namespace TELRELIN.Game.Client
{
    // 簡易的物件池
    public interface IUnitPool<T>
    {
        T Pop();
        void Push(T unit);
        int GetCount();
        void SetCount(int i);
    }
}
