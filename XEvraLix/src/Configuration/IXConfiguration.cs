/*
 * Contract for settings panels that write their edited values back.
 */
namespace XEvraLix.Configuration
{
    public interface IXConfiguration
    {
        void SaveConfiguration();

        string ToString();
    }
}
