/*
 * A telegram exposes its name, type, UI element and target meter, runs through ExecuteAndValidate
 * and takes the reply bytes in HandleAnswer. Paired telegram and action properties for the next
 * step, a timeout and a wrong reply let callers chain telegrams together.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using EvraLix.Telegrams;
using EvraLix.Containers;

namespace EvraLix.Interfaces
{
    public interface ITelegram
    {
        string Name { get; }
        string Description { get; }
        UIElement GetUserControl();
        TelegrammTypeEnum TelegrammType { get; }
        bool ExecuteAndValidate();
        void HandleAnswer(ICollection<byte> answer);

        ITelegram NextTelegram { get; set; }
        Action NextAction { get; set; }
        ITelegram TimeoutTelegram { get; set; }
        Action TimeoutAction { get; set; }
        ITelegram TelegramWrongTelegram { get; set; }
        Action TelegramWrongAction { get; set; }
        Meter ActiveMeter { get; set; }
        int RetryCounter { get; set; }
    }
}
