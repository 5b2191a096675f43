/*
 * Declares a variant three-argument function delegate and an interface taking untyped state.
 */
namespace Utilities
{
    public delegate TResult IndirectFunc<in T1, in T2, in T3, out TResult>(T1 arg1, T2 arg2, T3 arg3);
    public interface IIndirectHandler
    {
        void Invoke(object state);
    }
}
