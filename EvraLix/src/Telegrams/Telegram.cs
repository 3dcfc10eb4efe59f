/*
 * Holds a telegram's state: the meter it concerns, a retry count, and a follow-up telegram plus an
 * action for each of three outcomes (next, timeout, wrong telegram). Every member except
 * RetryCounter carries XmlIgnore, and every backing field carries NonSerialized, so a deserialized
 * instance has all these links null.
 */
using System;
using System.Xml.Serialization;
using EvraLix.Containers;
using EvraLix.Interfaces;

namespace EvraLix.Telegrams
{
    public class Telegram
    {
        /// <summary>
        /// The backing fields are explicit because NonSerialized applies only to fields.
        /// </summary>
        [NonSerialized] private Meter _activeMeter = null;
        [NonSerialized] private ITelegram _nextTelegram = null;
        [NonSerialized] private ITelegram _timeoutTelegram = null;
        [NonSerialized] private ITelegram _telegramWrongTelegram = null;
        [NonSerialized] private Action _nextAction = null;
        [NonSerialized] private Action _timeoutAction = null;
        [NonSerialized] private Action _telegramWrongAction = null;

        public Telegram()
        {
            // XmlSerializer needs this parameterless constructor; it sets zero first, then
            // overwrites it with any stored value.
            RetryCounter = 0;
        }

        [XmlIgnore]
        public Meter ActiveMeter { get => _activeMeter; set => _activeMeter = value; }

        [XmlIgnore]
        public ITelegram NextTelegram { get => _nextTelegram; set => _nextTelegram = value; }

        [XmlIgnore]
        public ITelegram TimeoutTelegram { get => _timeoutTelegram; set => _timeoutTelegram = value; }

        [XmlIgnore]
        public ITelegram TelegramWrongTelegram { get => _telegramWrongTelegram; set => _telegramWrongTelegram = value; }

        /// <summary>
        /// Counts the retry attemps
        /// </summary>
        public int RetryCounter { get; set; }

        /// <summary>
        /// Each action matches the telegram property of the same outcome above; either may be left
        /// null.
        /// </summary>
        [XmlIgnore]
        public Action NextAction { get => _nextAction; set => _nextAction = value; }

        [XmlIgnore]
        public Action TimeoutAction { get => _timeoutAction; set => _timeoutAction = value; }

        [XmlIgnore]
        public Action TelegramWrongAction { get => _telegramWrongAction; set => _telegramWrongAction = value; }
    }
}
