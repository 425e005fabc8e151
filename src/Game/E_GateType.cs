/*
 * Four gate kinds, numbered zero to three in declared order.
 */
namespace Game
{
    public enum E_GateType
    {
        COMMON,
        TRANS,
        PUMP,
        EMITTER
    }
}
