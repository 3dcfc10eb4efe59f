/*
 * Offers a tariff choice and a reset-maximum option and copies both onto a
 * SetActiveTariffResetMaximumTelegram when ValidateUI runs. The combo box holds five translated
 * entries: position 0 is the no-change choice and positions 1 to 4 are tariffs 1 to 4. The
 * telegram has to be supplied through SetTelegramServiceHandler first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvraLix.Interfaces;
using EvraLix.Telegrams.LongTelegrams;
using EvraLix.Translation;


namespace XEvraLix.TelegramsControls
{
    public partial class XSetActiveTariffResetMaximum : UserControl, ITelegramUI
    {
        private SetActiveTariffResetMaximumTelegram _serviceHandler;

        public XSetActiveTariffResetMaximum()
        {
            InitializeComponent();
            this.DataContext = this;

            // Cleared first so the list holds exactly these five entries and their positions match
            // the tariff numbers.
            cbActiveTariff.Items.Clear();
            cbActiveTariff.Items.Add(TranslationManager.Instance.Translate("noChange") as String);
            cbActiveTariff.Items.Add((TranslationManager.Instance.Translate("tariff") as String) + " 1");
            cbActiveTariff.Items.Add((TranslationManager.Instance.Translate("tariff") as String) + " 2");
            cbActiveTariff.Items.Add((TranslationManager.Instance.Translate("tariff") as String) + " 3");
            cbActiveTariff.Items.Add((TranslationManager.Instance.Translate("tariff") as String) + " 4");

        }

        /// <summary>
        /// Nothing in this code assigns these two properties; they are set from outside, for
        /// example by bindings against the DataContext set above.
        /// </summary>
        public int ActiveTariff { get; set; }
        public bool ResetMaximumActivePower { get; set; }

        public void SetTelegramServiceHandler(ITelegram telegrammHandler)
        {
            _serviceHandler = telegrammHandler as SetActiveTariffResetMaximumTelegram;
        }

        public bool ValidateUI()
        {
            // No range check happens here; the telegram receives ActiveTariff as it stands, and
            // validation always succeeds.
            _serviceHandler.ActiveTariff = ActiveTariff;
            _serviceHandler.ResetMaximumActivePower = ResetMaximumActivePower;
            return true;
        }

         
    }
}
