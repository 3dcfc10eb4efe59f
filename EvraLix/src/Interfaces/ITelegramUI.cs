/*
 * Binds a UI to its telegram handler and validates the UI's input.
 */
namespace EvraLix.Interfaces
{
    public interface ITelegramUI
    {
        void SetTelegramServiceHandler(ITelegram telegrammHandler);
        bool ValidateUI();
    }
}
