/*
 * Lists the two application types, with explicit values zero and one.
 */
namespace XEvraLix
{
    public enum AppType
    {
        AppTypeEmu = 0,
        AppTypeNzr = 1
    }
}
