/*
 * A telegram that adds only a C field to the base members.
 */
namespace EvraLix.Interfaces
{
    public interface IShortFrame : ITelegram
    {
        byte CField { get; }
    }
}
