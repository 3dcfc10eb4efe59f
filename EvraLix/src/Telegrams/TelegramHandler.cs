/*
 * Drives M-Bus communication through one shared instance: it builds short and long frames, sends
 * them over a serial or TCP logger link, collects the answer bytes and decides what to send next
 * once the line has been quiet for a short time. Each telegram carries follow-up links and
 * callbacks for success, timeout and wrong answer. SendTelegram starts a send together with a
 * timeout check. TimerProc or TimeoutOccurs then runs the matching callback before sending the
 * linked telegram, so callbacks can change addresses or rewrite links first. Meter searches by
 * primary or secondary address, logging passes over all known meters and datalogger index readouts
 * are all built as such chains. The active telegram, receive buffer, ActiveMeter and addressing
 * state are shared fields, and each send overwrites them.
 */
using EvraLix.Containers;
using EvraLix.Events;
using EvraLix.ExternalCommunications;
using EvraLix.Framework;
using EvraLix.Handlers;
using EvraLix.M_BUS;
using EvraLix.Settings;
using EvraLix.StringHelper;
using EvraLix.Telegrams.ShortTelegrams;
using EvraLix.Telegrams.Tasks;
using EvraLix.Telegrams.LongTelegrams;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace EvraLix.Telegrams
{
  /// <summary>
  /// Die eigentliche Datenkontroll Instanz. M-Bus Telegramme werden hier verwaltet, 
  /// gesendet und natürlich entgegen genommen.
  /// </summary>
  public class TelegramHandler : INotifyPropertyChanged
  {
    /// <summary>
    /// Singleton Zugriff
    /// </summary>
    private static TelegramHandler _telegramHandler = null;

    /// <summary>
    /// Die Eigentliche Schnittstelle zwischen Telegram und Außenwelt
    /// </summary>
    private ICommunication _communication;

    /// <summary>
    /// Shared with the TCP logger link, which receives it in InitExternalCommunication; that method
    /// also resets its states on every relink.
    /// </summary>
    private ConnectionState _connectionState;

    /// <summary>
    /// Chooses how datalogger readouts proceed: ReadLastEntry sends a single read, and the others
    /// chain reads steered by the meter's StartIndex and CurrentIndex.
    /// </summary>
    public enum ReadoutMethod
    {
      ReadLastEntry = 0,
      ReadLastNEntries,
      ReadAllEntries,
      ReadToDate
    }

    public delegate void DataReceived(ICollection<byte> newData);

    /// <summary>
    /// Holds telegrams added by AddTelegram and LoadUserTelegrams; SendTelegram does not take from
    /// it.
    /// </summary>
    public ICollection<EvraLix.Interfaces.ITelegram> Telegrams { get; set; }

    public ICollection<Meter> Meters { get; set; }

    public TelegramHandlerState TelegramHandlerState { get; set; }

    private byte _primaryAddress;

    /// <summary>
    /// Read when each frame is built, not when a telegram is created, so chained telegrams address
    /// whatever value callbacks have set by then; as a byte, stepping past 255 wraps to 0.
    /// </summary>
    public byte PrimaryAddress
    {
      get { return _primaryAddress; }
      set
      {
        _primaryAddress = value;
        OnPropertyChanged("PrimaryAddress");
      }
    }

    /// <summary>
    /// Passed to every readout telegram; MeterFound takes its last entry as the header of the meter
    /// that just answered.
    /// </summary>
    public ICollection<ReadoutMeter> MetersDataList { get; set; }

    /// <summary>
    /// Replaced on every send; each received chunk defers it, and TimerProc kills it once an answer
    /// has been judged.
    /// </summary>
    private TimeoutTask _activeTimeoutTask;

    private string _secondaryAddress;

    private bool _isSearchActive;

    private DateTime _dateTime;

    /// <summary>
    /// With ReadLastNEntries, a value of 1 or less makes the P2 pass give each meter a single read.
    /// </summary>
    private int numberOfReadouts = 0;
    public ReadoutMethod readoutMethod = ReadoutMethod.ReadLastEntry;

    public event EventHandler HistoryTextHandler;

    /// <summary>
    /// The telegram sent last. Its answer handler, callbacks and link fields decide what follows,
    /// and the search, logging and stop methods rewrite those links to extend or end the running
    /// chain.
    /// </summary>
    private EvraLix.Interfaces.ITelegram _activeTelegram = null;

    private MBusTelegramState _lastIncomingTelegramState;

    /// <summary>
    /// Answer bytes gathered since the last send; SendTelegram clears it, and TimerProc classifies
    /// its whole content.
    /// </summary>
    private ICollection<byte> _receivenData;

    /// <summary>
    /// Makes the history show the timestamp and " &lt;" marker only once per answer in COM port
    /// mode, however many chunks arrive.
    /// </summary>
    private bool _doWeReceivedAnAnswer = false;

    /// <summary>
    /// One-shot timer that each received chunk rearms for 200 ms, so TimerProc runs only after the
    /// line has been quiet that long.
    /// </summary>
    private System.Threading.Timer _timerCheckData;

    /// <summary>
    /// Index, 0 to 7, of the digit being stepped in the secondary search pattern.
    /// </summary>
    private int _secondaryAddressSearchPosition;

    /// <summary>
    /// Index into Meters of the meter that the logging chain handles next.
    /// </summary>
    private int _meterNumberForLogging;

    /// <summary>
    /// Countdown in seconds to the next logging readout; the 1 s timer decrements it.
    /// </summary>
    private int _secoundsTillReadout;

    private bool _loggingSaveAsCsvFile;

    private string _loggingPath;

    private bool _isLoggingActive;

    /// <summary>
    /// The next P2 callback consumes this flag: it cuts the chain and clears the flag again.
    /// </summary>
    private bool _stopDataloggerReadout;

    private LoggingIntervall _loggingIntervall;

    /// <summary>
    /// Created on the first logging start and reused afterwards; it keeps ticking while logging is
    /// active.
    /// </summary>
    private DispatcherTimer _1sTimer = null;

    private bool _dataloggerReadoutP2Active = true;

    /// <summary>
    /// Checked at frame build time: it decides whether the address byte is PrimaryAddress or 0xFD
    /// and whether a long frame carries the secondary address.
    /// </summary>
    public MBusAddressingMode AddressingMode { get; set; }

    public bool IsSearchingActive
    {
      get { return _isSearchActive; }
      set
      {
        _isSearchActive = value;
        OnPropertyChanged("IsSearchingActive");
      }
    }

    /// <summary>
    /// The meter whose baud rate SendTelegram applies and whose readout state TimerProc sets; the
    /// search and logging code swap it for each meter.
    /// </summary>
    public Meter ActiveMeter { get; set; }

    /// <summary>
    /// The value is stored and announced before validation, so an invalid string stays set even
    /// though the setter throws. Long frames parse it at build time as four hex byte pairs.
    /// </summary>
    public string SecondaryAddress
    {
      get { return _secondaryAddress; }
      set
      {
        _secondaryAddress = value;
        string reason = string.Empty;
        OnPropertyChanged("SecondaryAddress");
        if (!MBusValidator.ValidateSecondaryAddress(_secondaryAddress, out reason))
        {
          throw new Exception(reason);
        }
      }
    }

    /// <summary>
    /// Eight hex characters used while scanning secondary addresses: 'F' positions act as M-Bus
    /// wildcards, and the digit at _secondaryAddressSearchPosition steps from '0' to '9'.
    /// </summary>
    char[] _secondaryAddressForSearch = new char[8];

    /// <summary>
    /// _connectionState must exist before InitExternalCommunication, which resets it and hands it
    /// to the TCP link. The check timer is created without a due time, so it first fires after the
    /// data handler arms it. Only the TCP logger link is opened here.
    /// </summary>
    private TelegramHandler()
    {
      Telegrams = new ThreadSafeObservableCollection<EvraLix.Interfaces.ITelegram>();

      _receivenData = new List<byte>();

      _connectionState = new ConnectionState();

      InitExternalCommunication();

      AddressingMode = MBusAddressingMode.PrimaryAddressing;

      MetersDataList = new ThreadSafeObservableCollection<ReadoutMeter>();

      TelegramHandlerState = TelegramHandlerState.TelegramHandlerIdle;

      InitalizeLoggingStuff();

      SecondaryAddress = "00000000";

      _timerCheckData = new Timer(TimerProc);

      if (_communication.ConfigurationType == CommunicationTypeEnum.MBusLoggerCommunication)
      {
        _communication.Open();
      }
    }

    /// <summary>
    /// Can be called again to switch links: the old link is closed and unsubscribed first, so its
    /// events no longer reach this handler. Any configuration other than serial selects the TCP
    /// logger link, and the new link is not opened here.
    /// </summary>
    public void InitExternalCommunication()
    {
      if (_communication != null)
      {
        _communication.Close();

        _communication.DataReceived -= Connection_DataReived;
      }

      _connectionState.ReInitStates();

      if (GlobalSettings.Default.SelectedConfiguration == (int)CommunicationTypeEnum.SerialCommunication)
      {
        _communication = new SerialPortCommunication();
      }
      else
      {
        _communication = new MBusTcpLoggerCommunication(_connectionState);
      }

      _communication.DataReceived += Connection_DataReived;
    }

    /// <summary>
    /// Zugriff auf die Singleton Instanz.
    /// </summary>
    public static TelegramHandler Instance
    {
      // Built on first access, so that access also sets up the link, loads the logging settings
      // and may open the TCP logger link.
      get
      {
        if (_telegramHandler == null)
        {
          _telegramHandler = new TelegramHandler();
        }
        return _telegramHandler;
      }
    }

    /// <summary>
    /// Configured if a SND NKE beacon should be send before the next real telegram for this
    /// meter.
    /// </summary>
    public bool SendSndNke
    {
        get
        {
            return GlobalSettings.Default.SendSndNke;
        }
        // The setter saves the setting at once. When the flag is true, logging and single reads
        // start with an init telegram on primary addressing instead of a secondary select.
        set
        {
            GlobalSettings.Default.SendSndNke = value;
            GlobalSettings.Default.Save();
        }
    }

    /// <summary>
    /// Schließt die Verbindung zur Schnittstelle.
    /// </summary>
    public void Close()
    {
      _communication.Close();
    }

    /// <summary>
    /// Fügt ein Telegramm zum senden an die Liste der zu sendenenden Telegramme.
    /// </summary>
    /// <param name="telegram">Telegramm, welches hinzu gefügt werden soll</param>
    public void AddTelegram(EvraLix.Interfaces.ITelegram telegram)
    {
      // Only stores the telegram; nothing goes out until SendTelegram is called with it.
      Telegrams.Add(telegram);
    }

    /// <summary>
    /// Senden eines M-Bus Telegrammes
    /// </summary>
    /// <param name="telegram">Telegramm, welches gesendet werden soll</param>
    public void SendTelegram(EvraLix.Interfaces.ITelegram telegram)
    {
      // Resets the per-send state (answer flag, buffer, incoming state) so that bytes from an
      // earlier answer do not mix into this one. It starts the timeout check before the frame goes
      // out. Any exception is logged and not rethrown.
      try
      {
        if (ActiveMeter != null)
        {
          ActiveMeter.ReadoutState = MeterReadoutState.MeterReadoutStateActive;

          // baudrate changed. 
          if (ActiveMeter.Baudrate != _communication.Baudrate)
          {
            _communication.ChangeBaudrate(ActiveMeter.Baudrate);
          }
        }

        TelegramHandlerState = TelegramHandlerState.TelegramHandlerWorking;
        telegram.ActiveMeter = ActiveMeter;
        _doWeReceivedAnAnswer = false;
        _receivenData.Clear();
        _activeTelegram = telegram;
        _lastIncomingTelegramState = MBusTelegramState.TelegramNoData;
        // When CheckTimeout returns, the continuation calls TimeoutOccurs whether or not a timeout
        // happened; that method acts only when the TimeoutOccurs flag is set.
        _activeTimeoutTask = new TimeoutTask(ActiveMeter);

        var timeoutTask = new Task(() =>
        {
          _activeTimeoutTask.CheckTimeout();
        });

        timeoutTask.ContinueWith(task1 =>
        {
          TimeoutOccurs();
        });

        timeoutTask.Start();

        // Telegram types other than short and long frames get the timeout check but no frame.
        switch (telegram.TelegrammType)
        {
          case TelegrammTypeEnum.ShortFrame:
            HandleShortFrameTelegram(telegram as EvraLix.Interfaces.IShortFrame);
            break;
          case TelegrammTypeEnum.LongFrame:
            HandleLongFrameTelegram(telegram as EvraLix.Interfaces.ILongFrame);
            break;
          default:
            break;
        }
      }
      catch (Exception ex)
      {
        LoggerHandler.WriteLogMessage("TelegramHandler SendTelegram: ", ex);
      }
    }

    /// <summary>
    /// Runs the timeout callback before sending the timeout follow-up, so the callback can change
    /// addresses or links first; with no follow-up the handler goes idle.
    /// </summary>
    private void TimeoutOccurs()
    {
      if (_activeTimeoutTask.TimeoutOccurs)
      {
        if (_activeTelegram != null)
        {
          if (_activeTelegram.TimeoutAction != null)
            _activeTelegram.TimeoutAction();

          if (_activeTelegram.TimeoutTelegram != null)
          {
            Thread.Sleep(50);
            SendTelegram(_activeTelegram.TimeoutTelegram);
          }
          else
            TelegramHandlerState = TelegramHandlerState.TelegramHandlerIdle;
        }
        else
          TelegramHandlerState = TelegramHandlerState.TelegramHandlerIdle;
      }
    }

    /// <summary>
    /// Primary search builds a chain of 250 readouts for addresses 0 to 249. Every outcome advances
    /// PrimaryAddress, and the last link also clears the search flag.
    /// </summary>
    public void SearchMeters()
    {
      // A fresh ActiveMeter at the configured baud rate collects the data of the next meter found;
      // MeterFound swaps in a new one after each find.
      ActiveMeter = new Meter();

      ActiveMeter.Baudrate = GlobalSettings.Default.Baudrate;

      Action nextPrimaryAddress = IncrementPrimaryAddress;

      Action meterFound = MeterFound;

      Action resettingState = ResetSearchingState;

      IsSearchingActive = true;

      switch (AddressingMode)
      {
        case MBusAddressingMode.PrimaryAddressing:
          // All links are built before any is sent. Each link reads PrimaryAddress at send time,
          // and each outcome's callback runs before the next link goes out, so link n addresses
          // n-1. Example: no answer at address 0 runs IncrementPrimaryAddress, then the second
          // link goes to address 1.
          PrimaryAddress = 0;
          ReadoutTelegram startTelegram = new ReadoutTelegram(MetersDataList);
          EvraLix.Interfaces.ITelegram prevTelegram;
          EvraLix.Interfaces.ITelegram tmpTelegram;
          prevTelegram = startTelegram;
          prevTelegram.NextAction = meterFound;
          prevTelegram.TimeoutAction = nextPrimaryAddress;
          prevTelegram.TelegramWrongAction = nextPrimaryAddress;
          for (int i = 1; i < 250; i++)
          {
            tmpTelegram = new ReadoutTelegram(MetersDataList);
            tmpTelegram.NextAction = meterFound;
            tmpTelegram.TimeoutAction = nextPrimaryAddress;
            tmpTelegram.TelegramWrongAction = nextPrimaryAddress;
            prevTelegram.NextTelegram = tmpTelegram;
            prevTelegram.TimeoutTelegram = tmpTelegram;
            prevTelegram.TelegramWrongTelegram = tmpTelegram;
            prevTelegram = tmpTelegram;
          }
          // The last link has no successor, so the search ends after address 249; a meter found
          // there is still added.
          prevTelegram.NextAction = meterFound + resettingState;
          prevTelegram.TimeoutAction = resettingState;
          prevTelegram.TelegramWrongAction = resettingState;
          SendTelegram(startTelegram);
          break;
        case MBusAddressingMode.SecondaryAddressing:
          {
            // Starts with the pattern '0FFFFFFF'. A timeout means no meter matches, so the digit
            // steps on. A wrong answer means several meters answered at once, so the scan goes one
            // digit deeper. A clean answer is followed by a readout, and then the digit steps on.
            _secondaryAddressSearchPosition = 0;
            _secondaryAddressForSearch[_secondaryAddressSearchPosition] = '0';
            for (int i = _secondaryAddressSearchPosition + 1; i < 8; i++)
            {
              _secondaryAddressForSearch[i] = 'F';
            }
            SetSecondaryAddressForSearchToSecondaryAddress();
            SelectMeterTelegram selTelegram = new SelectMeterTelegram();
            ReadoutTelegram readTelegram = new ReadoutTelegram(MetersDataList);
            readTelegram.NextAction = new Action(MeterFoundBySecondaryAddressSearch);
            selTelegram.NextTelegram = readTelegram;
            selTelegram.TimeoutAction = SearchSecondaryTimeout;
            // The select points to itself on timeout and wrong answer; its frame re-reads
            // SecondaryAddress, and the callbacks set the next pattern before it is resent.
            selTelegram.TimeoutTelegram = selTelegram;
            selTelegram.TelegramWrongTelegram = selTelegram;
            selTelegram.TelegramWrongAction = SearchSeconaryWrongTelegram;
            // A successful read steps the pattern before the select is resent; a timed-out or
            // wrong readout resends the select with the pattern unchanged.
            readTelegram.NextTelegram = selTelegram;
            readTelegram.TimeoutTelegram = selTelegram;
            readTelegram.TelegramWrongTelegram = selTelegram;
            SendTelegram(selTelegram);
          }
          break;
      }
    }

    /// <summary>
    /// Records the meter, then steps to the next pattern at the same depth.
    /// </summary>
    void MeterFoundBySecondaryAddressSearch()
    {
      MeterFound();
      SecondarySearchIncrementAddress();
    }

    /// <summary>
    /// A collision narrows the pattern: the next position changes from 'F' to '0', so '3FFFFFFF'
    /// becomes '30FFFFFF'. At the last position there is no deeper digit, so the digit is stepped
    /// instead.
    /// </summary>
    void SearchSeconaryWrongTelegram()
    {
      if (_secondaryAddressSearchPosition < 7)
      {
        _secondaryAddressSearchPosition++;
        _secondaryAddressForSearch[_secondaryAddressSearchPosition] = '0';
        SetSecondaryAddressForSearchToSecondaryAddress();
      }
      else
      {
        SecondarySearchIncrementAddress();
      }
    }

    /// <summary>
    /// Steps the current digit. Past '9' it goes back one position, refills the rest with 'F' and
    /// steps that digit: '129FFFFF' at position 2 becomes '13FFFFFF' at position 1. Stepping past
    /// '9' at position 0 ends the search and cuts the active telegram's links, so nothing more is
    /// sent.
    /// </summary>
    void SecondarySearchIncrementAddress()
    {
      _secondaryAddressForSearch[_secondaryAddressSearchPosition]++;
      if (_secondaryAddressForSearch[_secondaryAddressSearchPosition] <= '9')
      {
        SetSecondaryAddressForSearchToSecondaryAddress();
      }
      else
      {
        if (_secondaryAddressSearchPosition > 0)
        {
          _secondaryAddressSearchPosition--;
          for (int i = _secondaryAddressSearchPosition + 1; i < 8; i++)
          {
            _secondaryAddressForSearch[i] = 'F';
          }
          // The previous digit is stepped the same way, so a '9' there steps back once more.
          SecondarySearchIncrementAddress();
        }
        else
        {
          IsSearchingActive = false;
          if (_activeTelegram != null)
          {
            _activeTelegram.NextTelegram = null;
            _activeTelegram.TimeoutTelegram = null;
            _activeTelegram.TelegramWrongTelegram = null;
          }
        }
      }
    }

    /// <summary>
    /// No answer to the select means no meter matches the current pattern.
    /// </summary>
    void SearchSecondaryTimeout()
    {
      SecondarySearchIncrementAddress();
    }

    /// <summary>
    /// Publishes the pattern through SecondaryAddress, which the next select frame reads.
    /// </summary>
    void SetSecondaryAddressForSearchToSecondaryAddress()
    {
      SecondaryAddress = new string(_secondaryAddressForSearch);
    }

    void ResetSearchingState()
    {
      IsSearchingActive = false;
    }

    /// <summary>
    /// Meter wurde gefunden, und kann deshalb in die Liste der gefundenen Meter hinzugefügt werden.
    /// </summary>
    private void MeterFound()
    {
      // Takes the header of the last readout, so the readout that just answered must be the newest
      // entry of MetersDataList. Meters must already be assigned, because the constructor does not
      // create it. PrimaryAddress is stepped on every call, whether a meter was stored or not.
      Thread.Sleep(100);
      if (MetersDataList.Count > 0)
      {
        MBusReadoutHeader readoutHeader = (MBusReadoutHeader)MetersDataList.Last().MBusHeader;
        ActiveMeter.PrimaryAddress = readoutHeader.PrimaryAddress;
        ActiveMeter.SecondaryAddress = readoutHeader.SecondaryAddress;
        
        ActiveMeter.Name += " (" + readoutHeader.SecondaryAddress + ")";
        ActiveMeter.Manufacturer = readoutHeader.ManufacturerMark;
        ActiveMeter.Medium = MBusMedium.GetMedium(readoutHeader.Medium);
        ActiveMeter.Baudrate = GlobalSettings.Default.Baudrate;
        Meters.Add(ActiveMeter);
        ActiveMeter = new Meter();

        ActiveMeter.Baudrate = GlobalSettings.Default.Baudrate;
      }
      IncrementPrimaryAddress();
    }

    private void IncrementPrimaryAddress()
    {
      PrimaryAddress++;
    }

    /// <summary>
    /// With SND_NKE enabled, the single read falls back to primary addressing at the current
    /// PrimaryAddress; otherwise a select at SecondaryAddress comes before the readout.
    /// AddressingMode stays changed afterwards.
    /// </summary>
    public void SelectMeterBySecondaryAddr()
    {
      AddressingMode = MBusAddressingMode.SecondaryAddressing;
      if (SendSndNke)
      {
        AddressingMode = MBusAddressingMode.PrimaryAddressing;
        InitMBusTelegram initTelegram = new InitMBusTelegram();
        // sogar, wenn wir mit der sekundär Adresse arbeiten sollte es reichen nochmal auf die alte Art zu lesen.
        initTelegram.NextTelegram = new ReadoutTelegram(MetersDataList);
        SendTelegram(initTelegram);
      }
      else
      {
        SelectMeterTelegram selTelegram = new SelectMeterTelegram();
        selTelegram.NextTelegram = new ReadoutTelegram(MetersDataList);
        SendTelegram(selTelegram);
      }
    }

    /// <summary>
    /// Runs one logging pass over Meters without the countdown; CSV export for the first meter
    /// happens only while logging is active.
    /// </summary>
    public void ReadAllMetersBySecondaryAddr()
    {
      DoLoggingReadout();
    }


    /// <summary>
    /// Verarbeitung von M-Bus Telegramm vom Typ ShortFrame
    /// </summary>
    /// <param name="telegram"></param>
    private void HandleShortFrameTelegram(EvraLix.Interfaces.IShortFrame telegram)
    {
      // A short frame is start, C, A, checksum and end. The checksum sums from index 1, that is C
      // and A, with byte wraparound: C 0x40 and address 5 give 0x45. 0xFD is the M-Bus address for
      // a meter selected earlier by secondary address.
      List<byte> frame = new List<byte>();

      try
      {
        frame.Add(MBusConstants.MBusShortStart); // Startbyte

        frame.Add(telegram.CField); // C-Feld inkl. Prm und FCB für senden.

        if (AddressingMode == MBusAddressingMode.SecondaryAddressing)
        {
          frame.Add(0xfd);
        }
        else
        {
          frame.Add(PrimaryAddress);
        }

        byte checkValue = 0;
        for (int i = 1; i < frame.Count(); i++)
        {
          checkValue += frame[i];
        }

        frame.Add(checkValue);
        frame.Add(MBusConstants.MBusEnd); // Stopzeichen. Wir sind am Ende!

        // Send, dann soll zusätzlich in die TextBox geschrieben werden und den Event abfeuern.
        OnHistoryTextHandler(StringHelper.StringHelper.GetCurrentDateTimeString(), true);
        string dataToSend = StringHelper.StringHelper.ConvertToHexStringWithSpace(frame.ToArray());
        dataToSend = " > " + dataToSend;
        OnHistoryTextHandler(dataToSend, true);
        _communication.SendData(frame);
      }
      catch (EvraLix.Exceptions.TelegramInputException ex)
      {
        LoggerHandler.WriteLogMessage("TelegramHandler HandleShortFrameTelegram: ", ex);
      }
    }

    /// <summary>
    /// Verarbeitung von M-Bus Telegramm vom Typ LongFrame.
    /// </summary>
    /// <param name="telegram">Zu sendenes LongFrame M-Bus Telegramm, welches dann verarbeitet wird.</param>
    private void HandleLongFrameTelegram(EvraLix.Interfaces.ILongFrame telegram)
    {
      List<byte> frame = new List<byte>();

      try
      {
        Dispatcher.CurrentDispatcher.Invoke(new Action<ICollection<byte>>(_activeTelegram.HandleAnswer), DispatcherPriority.Normal, _receivenData);

        // A false result drops the send, but the timeout check started by SendTelegram still runs.
        if (telegram.ExecuteAndValidate() == false)
        {
          return;
        }

        // Both length bytes are placeholders that are filled in once the body is complete.
        frame.Add(MBusConstants.MBusLongStart); // startbyte
        frame.Add(0x00); // Länge, wird später gesetzt
        frame.Add(0x00); // Länge, wird später gesetzt
        frame.Add(MBusConstants.MBusLongStart); // startbyte

        frame.Add(telegram.CField); // C-Feld inkl. Prm und FCB für senden.

        if (AddressingMode == MBusAddressingMode.SecondaryAddressing)
        {
          frame.Add(0xfd);
        }
        else
        {
          frame.Add(PrimaryAddress);
        }

        frame.Add(telegram.CIField);

        if (AddressingMode == MBusAddressingMode.SecondaryAddressing)
        {
          // The secondary address goes least significant byte first: '12345678' is sent as 0x78
          // 0x56 0x34 0x12. 'F' characters become 0xF nibbles, the M-Bus wildcard.
          frame.Add(
            (byte)
            int.Parse(SecondaryAddress.Substring(6, 2), NumberStyles.HexNumber)); // In umgekehrter Reihenfolge versenden
          frame.Add(
            (byte) int.Parse(SecondaryAddress.Substring(4, 2), NumberStyles.HexNumber));
          frame.Add(
            (byte) int.Parse(SecondaryAddress.Substring(2, 2), NumberStyles.HexNumber));
          frame.Add(
            (byte) int.Parse(SecondaryAddress.Substring(0, 2), NumberStyles.HexNumber));
          frame.Add(0xFF); // Manufacturer xFF means don't care
          frame.Add(0xFF);
          frame.Add(0xFF); // defaultwert generation

          frame.Add(0xFF); // defaultwert medium. don't care
        }


        foreach (MBusData data in telegram.Data)
        {
          data.Serialize(frame);
        }

        // The length counts everything after the four header bytes, before checksum and end are
        // added. A primary frame without data holds C, A and CI, so 7 bytes give length 3; a
        // secondary select without data has length 11. The cast wraps above 255.
        frame[1] = (byte) (frame.Count() - 4);
        frame[2] = (byte) (frame.Count() - 4);

        // The checksum covers the same bytes that the length counts, summed with byte wraparound.
        byte checkByte = 0;
        for (int i = 4; i < frame.Count(); i++)
        {
          checkByte += frame[i];
        }

        frame.Add(checkByte);
        frame.Add(MBusConstants.MBusEnd); // Stopzeichen. Wir sind am Ende!

        // Send, dann soll zusätzlich in die TextBox geschrieben werden und den Event abfeuern.
        OnHistoryTextHandler(StringHelper.StringHelper.GetCurrentDateTimeString(), true);
        string dataToSend = StringHelper.StringHelper.ConvertToHexStringWithSpace(frame.ToArray());
        dataToSend = " > " + dataToSend;
        OnHistoryTextHandler(dataToSend, true);
        _communication.SendData(frame);
      }
      catch (EvraLix.Exceptions.TelegramInputException ex)
      {
        LoggerHandler.WriteLogMessage("TelegramHandler HandleLongFrameTelegram: ", ex);
      }
    }

    /// <summary>
    /// Runs on a thread-pool thread after 200 ms without new data and judges the whole buffer. On a
    /// recognised answer the telegram handles it, then NextAction runs before NextTelegram is sent,
    /// which lets callbacks change addresses or extend the chain. A too-short buffer is left alone
    /// until the next chunk rearms the timer.
    /// </summary>
    private void TimerProc(object state)
    {
      try
      {
        _lastIncomingTelegramState = MBusHelper.CheckIncommingTelegram(_receivenData);
        switch (_lastIncomingTelegramState)
        {
          case MBusTelegramState.TelegramIsAck:
          case MBusTelegramState.TelegramIsShortTelegram:
          case MBusTelegramState.TelegramIsLongTelegram:
            if (ActiveMeter != null)
            {
              ActiveMeter.ReadoutState = MeterReadoutState.MeterReadoutStateSuccess;
            }

            if (_activeTimeoutTask != null)
            {
              _activeTimeoutTask.KillTimeout();
            }
            if (_activeTelegram != null)
            {
              Dispatcher.CurrentDispatcher.Invoke(new Action<ICollection<byte>>(_activeTelegram.HandleAnswer), DispatcherPriority.Normal,
                                                  _receivenData);
              _activeTelegram.RetryCounter = 0;
              if (_activeTelegram.NextAction != null)
              {
                _activeTelegram.NextAction();
              }
              if (_activeTelegram.NextTelegram != null)
              {
                Thread.Sleep(500);
                SendTelegram(_activeTelegram.NextTelegram);
              }
              else
              {
                TelegramHandlerState = TelegramHandlerState.TelegramHandlerIdle;
              }
            }
            else
            {
              TelegramHandlerState = TelegramHandlerState.TelegramHandlerIdle;
            }
            break;
          case MBusTelegramState.TelegramTooShort:
            break;
          default:
            // A checksum error resends the same telegram up to three times, and the counter resets
            // on a good answer. Counter values 0, 1 and 2 each allow a resend; the fourth bad
            // checksum takes the failure path below.
            if (_lastIncomingTelegramState == MBusTelegramState.TelegramIsCrcWrong && _activeTelegram.RetryCounter < 3)
            {
              _activeTelegram.RetryCounter++;
              SendTelegram(_activeTelegram);
              break;
            }

            // Any other result, or a checksum error after three retries, marks the meter failed,
            // runs the wrong-answer callback and then sends the wrong-answer follow-up if one is
            // linked.
            if (ActiveMeter != null)
            {
              ActiveMeter.ReadoutState = MeterReadoutState.MeterReadoutStateFailed;
            }
            TelegramHandlerState = TelegramHandlerState.TelegramHandlerIdle;

            if (_activeTimeoutTask != null)
            {
              _activeTimeoutTask.KillTimeout();
            }

            if (_activeTelegram != null)
            {
              if (_activeTelegram.TelegramWrongAction != null)
              {
                _activeTelegram.TelegramWrongAction();
              }

              if (_activeTelegram.TelegramWrongTelegram != null)
              {
                Thread.Sleep(600);
                SendTelegram(_activeTelegram.TelegramWrongTelegram);
              }
            }
            break;
        }
      }
      catch (Exception ex)
      {
        LoggerHandler.WriteLogMessage("TelegramHandler TimerProc: ", ex);
      }
    }

    /// <summary>
    /// Daten wurden empfangen.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void Connection_DataReived(object sender, EventArgs args)
    {
      // Arguments of another type leave communicationArgs null; the resulting exception is caught
      // and logged.
      try
      {
        CommunicationEventArgs communicationArgs = args as CommunicationEventArgs;
        switch (communicationArgs.DataMode)
        {
          // Monitoring replaces the buffer with each chunk instead of appending to it, and each
          // chunk gets its own timestamp line because the flag was reset just above. A readout
          // telegram is created when none is active, so TimerProc has a telegram to pass the
          // answer to.
          case DataMode.DataModeMonitoringRxData:
            _doWeReceivedAnAnswer = false;
            _receivenData.Clear();
            if (_activeTelegram == null)
            {
              _activeTelegram = new ReadoutTelegram(MetersDataList);
            }
            foreach (byte data in communicationArgs.ReceivedData)
            {
              _receivenData.Add(data);
            }
            if (_activeTimeoutTask != null)
            {
              _activeTimeoutTask.DeferTimeout();
            }
            if (_doWeReceivedAnAnswer == false)
            {
              _doWeReceivedAnAnswer = true;
              OnHistoryTextHandler(StringHelper.StringHelper.GetCurrentDateTimeString(), true);
              OnHistoryTextHandler(" <", true);
            }

            var dbgRxData = StringHelper.StringHelper.ConvertToHexStringWithSpace(_receivenData.ToArray());
            OnHistoryTextHandler(dbgRxData, false);

            // Restarts the 200 ms quiet window; a period of 0 makes the timer fire only once.
            if (_timerCheckData != null) _timerCheckData.Change(200, 0);
            break;

          case DataMode.DataModeGatewayTxData:
            break;

          case DataMode.DataModeMonitoringTxData:
            OnHistoryTextHandler(StringHelper.StringHelper.GetCurrentDateTimeString(), true);
            OnHistoryTextHandler(" <", true);
            string dataToSendTxData = StringHelper.StringHelper.ConvertToHexStringWithSpace(communicationArgs.ReceivedData.ToArray());
            OnHistoryTextHandler(dataToSendTxData, false);
            break;

          // Plain text from the link is shown as ASCII and never reaches the answer buffer.
          case DataMode.DataModeJustHistoryData:
            var encoding = new System.Text.ASCIIEncoding();
            OnHistoryTextHandler(encoding.GetString(communicationArgs.ReceivedData.ToArray()), true);
            break;

          // COM port mode appends each chunk, so an answer split over several reads is checked as
          // a whole once the line is quiet; each chunk also defers the timeout.
          case DataMode.DataModeComPortMode:
          default:
            foreach (byte data in communicationArgs.ReceivedData)
            {
              _receivenData.Add(data);
            }
            if (_activeTimeoutTask != null)
            {
              _activeTimeoutTask.DeferTimeout();
            }
            if (_doWeReceivedAnAnswer == false)
            {
              _doWeReceivedAnAnswer = true;
              OnHistoryTextHandler(StringHelper.StringHelper.GetCurrentDateTimeString(), true);
              OnHistoryTextHandler(" <", true);
            }
            string tmpData = StringHelper.StringHelper.ConvertToHexStringWithSpace(communicationArgs.ReceivedData.ToArray());
            OnHistoryTextHandler(tmpData, false);

            if (_timerCheckData != null)
              _timerCheckData.Change(200, 0);
            break;
        }
      }
      catch (Exception ex)
      {
        LoggerHandler.WriteLogMessage("TelegramHandler Connection_DataReived: ", ex);
      }
    }

    /// <summary>
    /// Log lines are written only while a history subscriber is attached.
    /// </summary>
    private void OnHistoryTextHandler(string text, bool isNewLine)
    {
      if (HistoryTextHandler != null)
      {
        LoggerHandler.WriteLogMessage(text, isNewLine);
        HistoryTextHandler(this, new HistoryEventArgs(text, isNewLine));
      }
    }

    /// <summary>
    /// Opens the current link; after InitExternalCommunication, this is the step that opens a new
    /// serial link.
    /// </summary>
    public void ReinitConnection()
    {
      _communication.Open();
    }

    /// <summary>
    /// Cuts the links of the telegram in flight, so its answer or timeout ends the chain; a
    /// telegram must be in flight while searching.
    /// </summary>
    public void StopSearch()
    {
      if (IsSearchingActive == true)
      {
        _activeTelegram.NextTelegram = null;
        _activeTelegram.TimeoutTelegram = null;
        _activeTelegram.TelegramWrongTelegram = null;
        ResetSearchingState();
      }
    }


    #region Data Logging

    /// <summary>
    /// Runs from the constructor. Setting IsLoggingActive to false calls StopLoggingReadout, which
    /// has nothing to stop yet. If no interval matches the stored value, LoggingIntervall stays
    /// unset. An empty path falls back to the temp folder.
    /// </summary>
    private void InitalizeLoggingStuff()
    {
      // -- setzen der Standartwerte
      IsLoggingActive = false;
      foreach (LoggingIntervall logIntervall in LoggingIntervall.GetAllLoggingIntervalls())
      {
        if (logIntervall.Intervall == GlobalSettings.Default.LoggingIntervall)
        {
          LoggingIntervall = logIntervall;
        }
      }
      _loggingSaveAsCsvFile = GlobalSettings.Default.LoggingSaveAsCsv;
      _loggingPath = GlobalSettings.Default.LoggingPath;
      if (string.IsNullOrEmpty(_loggingPath))
      {
        _loggingPath = Path.GetTempPath();
      }
    }

    /// <summary>
    /// Setting true starts the countdown to the next aligned readout. Setting false stops the timer
    /// and cuts the success link of the running read, so that read finishes without continuing.
    /// </summary>
    public bool IsLoggingActive
    {
      get { return _isLoggingActive; }
      set
      {
        _isLoggingActive = value;
        if (_isLoggingActive == true)
        {
          StartLoggingReadout();
        }
        else
        {
          StopLoggingReadout();
        }
      }
    }

    public bool StopDataloggerReadout
    {
      get { return _stopDataloggerReadout; }
      set { _stopDataloggerReadout = value; }
    }

    /// <summary>
    /// The setter saves the interval's length to the settings at once.
    /// </summary>
    public LoggingIntervall LoggingIntervall
    {
      get { return _loggingIntervall; }
      set
      {
        _loggingIntervall = value;
        GlobalSettings.Default.LoggingIntervall = _loggingIntervall.Intervall;
        GlobalSettings.Default.Save();
      }
    }

    public bool LoggingSaveAsCsv
    {
      get { return _loggingSaveAsCsvFile; }
      set
      {
        _loggingSaveAsCsvFile = value;
        GlobalSettings.Default.LoggingSaveAsCsv = _loggingSaveAsCsvFile;
        GlobalSettings.Default.Save();
      }
    }

    public ConnectionState ExternalConnectionState { get { return _connectionState; } }

    public string LoggingPath
    {
      get { return _loggingPath; }
      set
      {
        _loggingPath = value;
        GlobalSettings.Default.LoggingPath = _loggingPath;
        GlobalSettings.Default.Save();
      }
    }

    public string LoggingTimeTillReadout
    {
      get
      {
        string leftTimeString = string.Empty;
        int leftTime = _secoundsTillReadout;
        // Example: 3725 s gives "1h 2min 5s ", 3660 s gives "1h 1min 0s ".
        if (leftTime >= (60 * 60))
        {
          int hours = leftTime / (60 * 60);
          leftTimeString += hours + "h ";
          leftTime -= (hours * 60 * 60);
        }

        // Minutes are left out when below one, so 3605 s gives "1h 5s ".
        if (leftTime >= (60))
        {
          int minutes = leftTime / (60);
          leftTimeString += minutes + "min ";
          leftTime -= (minutes * 60);
        }
        int seconds = leftTime % 60;
        leftTimeString += seconds + "s ";
        return leftTimeString;
      }
    }

    /// <summary>
    /// Raises the change for LoggingTimeTillReadout, the formatted text, not for this property.
    /// </summary>
    public int SecondsTilLReadout
    {
      get { return _secoundsTillReadout; }
      set
      {
        _secoundsTillReadout = value;
        OnPropertyChanged("LoggingTimeTillReadout");
      }
    }

    public int NumberOfReadouts
    {
      get { return numberOfReadouts; }
      set { numberOfReadouts = value; }
    }

    public DateTime DateTime
    {
      get { return _dateTime; }
      set { _dateTime = value; }
    }

    /// <summary>
    /// Starten des Logging.
    /// Dabei werden alle Meter ausgelesen.
    /// </summary>
    private void StartLoggingReadout()
    {
      //Aktualisieren der Zeit bis zum Logging
      TimeSpan span = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
      // Readouts align to multiples of the interval counted from the Unix epoch taken as local
      // time. With an interval of 900 s and 1000 s elapsed, the wait is 900 - 100 = 800 s.
      SecondsTilLReadout = LoggingIntervall.Intervall - (int)(span.TotalSeconds % LoggingIntervall.Intervall);
      if (SecondsTilLReadout == 0)
      {
        SecondsTilLReadout = 1;
      }
      if (_1sTimer == null)
      {
        _1sTimer = new DispatcherTimer();
        _1sTimer.Tick += dispatcherTimer_Tick;
        _1sTimer.Interval = new TimeSpan(0, 0, 1);
      }
      _1sTimer.Start();
    }

    /// <summary>
    /// The count stays at 0 after a readout is triggered, so later ticks do nothing until
    /// StartLoggingReadout sets a new count at the end of the pass.
    /// </summary>
    private void dispatcherTimer_Tick(object sender, EventArgs e)
    {
      if (SecondsTilLReadout == 0)
        return;

      SecondsTilLReadout--;

      if (SecondsTilLReadout == 0)
      {
        DoLoggingReadout();
      }
    }

    /// <summary>
    /// Stoppen des Loggings.
    /// Der laufende Read beendet sich selbst.
    /// </summary>
    private void StopLoggingReadout()
    {
      if (_activeTelegram != null)
      {
        _activeTelegram.NextTelegram = null;
      }

      if (_1sTimer != null && _1sTimer.IsEnabled)
        _1sTimer.Stop();
    }

    /// <summary>
    /// Ausführen des Logging
    /// </summary>
    private void DoLoggingReadout()
    {
      // Readouts run through Meters in order. Each read's success, timeout or wrong answer calls
      // LoggingReadNextMeter, which attaches the next meter's telegrams to the active one.
      _meterNumberForLogging = 0;
      // With SND_NKE, each meter is reached by its primary address after an init telegram;
      // otherwise by a select on its secondary address. The read follows the first telegram on
      // every outcome, so a meter that ignores the init or select is still read. An invalid stored
      // secondary address makes the setter throw before anything is sent.
      if (Meters.Count > 0)
      {
        Meter nextMeter = Meters.ElementAt(_meterNumberForLogging);
        ActiveMeter = nextMeter;
        SecondaryAddress = nextMeter.SecondaryAddress;
        if (SendSndNke)
        {
          PrimaryAddress = nextMeter.PrimaryAddress;
          AddressingMode = MBusAddressingMode.PrimaryAddressing;
          InitMBusTelegram initTelegram = new InitMBusTelegram();
          ReadoutTelegram readTelegram = new ReadoutTelegram(MetersDataList);
          // Here CSV export also requires logging to be active, so a manual pass does not export
          // the first meter.
          if (IsLoggingActive && LoggingSaveAsCsv)
          {
            readTelegram.ExportResultsAsCsv(LoggingPath);
          }
          initTelegram.NextTelegram = readTelegram;
          initTelegram.TimeoutTelegram = readTelegram;
          initTelegram.TelegramWrongTelegram = readTelegram;
          readTelegram.NextAction = LoggingReadNextMeter;
          readTelegram.TimeoutAction = LoggingReadNextMeter;
          readTelegram.TelegramWrongAction = LoggingReadNextMeter;
          SendTelegram(initTelegram);
        }
        else
        {
          AddressingMode = MBusAddressingMode.SecondaryAddressing;
          SelectMeterTelegram selTelegram = new SelectMeterTelegram();
          ReadoutTelegram readTelegram = new ReadoutTelegram(MetersDataList);
          if (IsLoggingActive && LoggingSaveAsCsv)
          {
            readTelegram.ExportResultsAsCsv(LoggingPath);
          }
          selTelegram.NextTelegram = readTelegram;
          selTelegram.TimeoutTelegram = readTelegram;
          selTelegram.TelegramWrongTelegram = readTelegram;
          readTelegram.NextAction = LoggingReadNextMeter;
          readTelegram.TimeoutAction = LoggingReadNextMeter;
          readTelegram.TelegramWrongAction = LoggingReadNextMeter;
          SendTelegram(selTelegram);
        }
      }
    }

    /// <summary>
    /// Runs as the read's callback, before TimerProc or TimeoutOccurs looks at the read's links, so
    /// the pair attached here is what they send next. With three meters, the reads of meters 0 and
    /// 1 attach the next pair, and the callback after meter 2 finds index 3 equal to the count and
    /// ends the pass.
    /// </summary>
    private void LoggingReadNextMeter()
    {
      _meterNumberForLogging++;
      if (Meters.Count > _meterNumberForLogging)
      {
        Meter nextMeter = Meters.ElementAt(_meterNumberForLogging);
        ActiveMeter = nextMeter;
        SecondaryAddress = nextMeter.SecondaryAddress;
        if (SendSndNke)
        {
          PrimaryAddress = nextMeter.PrimaryAddress;
          InitMBusTelegram initTelegram = new InitMBusTelegram();
          ReadoutTelegram readTelegram = new ReadoutTelegram(MetersDataList);
          // Export here depends on LoggingSaveAsCsv alone.
          if (LoggingSaveAsCsv)
          {
            readTelegram.ExportResultsAsCsv(LoggingPath);
          }
          initTelegram.NextTelegram = readTelegram;
          initTelegram.TimeoutTelegram = readTelegram;
          initTelegram.TelegramWrongTelegram = readTelegram;
          readTelegram.NextAction = LoggingReadNextMeter;
          readTelegram.TimeoutAction = LoggingReadNextMeter;
          readTelegram.TelegramWrongAction = LoggingReadNextMeter;
          _activeTelegram.NextTelegram = initTelegram;
          _activeTelegram.TimeoutTelegram = initTelegram;
          _activeTelegram.TelegramWrongTelegram = initTelegram;
        }
        else
        {
          SelectMeterTelegram selTelegram = new SelectMeterTelegram();
          ReadoutTelegram readTelegram = new ReadoutTelegram(MetersDataList);
          if (LoggingSaveAsCsv)
          {
            readTelegram.ExportResultsAsCsv(LoggingPath);
          }
          selTelegram.NextTelegram = readTelegram;
          selTelegram.TimeoutTelegram = readTelegram;
          selTelegram.TelegramWrongTelegram = readTelegram;
          readTelegram.NextAction = LoggingReadNextMeter;
          readTelegram.TimeoutAction = LoggingReadNextMeter;
          readTelegram.TelegramWrongAction = LoggingReadNextMeter;
          _activeTelegram.NextTelegram = selTelegram;
          _activeTelegram.TimeoutTelegram = selTelegram;
          _activeTelegram.TelegramWrongTelegram = selTelegram;
        }
      }
      else
      {
        // ----- Durchlauf beendet.
        if (_activeTelegram != null)
        {
          // Clearing the links stops the chain; with logging active, the countdown then restarts
          // for the next aligned interval.
          _activeTelegram.NextTelegram = null;
          _activeTelegram.TimeoutTelegram = null;
        }
        if (IsLoggingActive == true)
        {
          // Neustarten des Dataloggers, wenn wir diesen weiternutzen wollen.
          StartLoggingReadout();
        }
      }
    }
    #region Datalogger P2
    /// <summary>
    /// Auswählen des Dataloggers nach Sekundär Adresse.
    /// </summary>
    public void SelectDataloggerMeterBySecondaryAddr()
    {
      // Datalogger reads work only with secondary addressing; with SND_NKE enabled, nothing is
      // sent. The indices reset so that a new pass starts. ReadLastEntry sends one read without
      // follow-up, and the other methods start the chained pass. ActiveMeter must be set.
      AddressingMode = MBusAddressingMode.SecondaryAddressing;

      if (SendSndNke)
      {
        // Primary addressing is not supported for the datalogger readout.
        Console.Write("PrimaryAddress not supported.");
        return;
      }

      // -----Ein neuer Versuch läuft an, deshalb müssen alle Indices auf 0 gesetzt werden.
      ActiveMeter.StartIndex = 0;
      ActiveMeter.EndIndex = 0;
      ActiveMeter.CurrentIndex = 0;
      // -----

      switch (readoutMethod)
      {
        case ReadoutMethod.ReadLastEntry:
          SendTelegram(new ReadDataloggerP2Telegram(MetersDataList));   // Reading the last entry.
          break;
        case ReadoutMethod.ReadLastNEntries:
        case ReadoutMethod.ReadAllEntries:
        case ReadoutMethod.ReadToDate:
          ReadSingleDataloggerMeterBySecondaryAddr();
          break;
        default:
          break;
      }
    }

    public void ReadSingleDataloggerMeterBySecondaryAddr()
    {
      // A stop request takes effect at the next callback and is then cleared, so it ends only one
      // run.
      if (StopDataloggerReadout && _activeTelegram != null)
      {
        _activeTelegram.NextTelegram = null;
        _activeTelegram.TimeoutTelegram = null;
        StopDataloggerReadout = false;
      }
      else
      {
        // Select Telegram for the Datalogger is not needed. The meter does not accept a select telegram before
        // reading.
        if (ActiveMeter.CurrentIndex == 0)
        {
          // Unanswered, this first read leaves no index to go on from, so a timeout ends the run.
          ReadDataloggerP2Telegram readTelegram = new ReadDataloggerP2Telegram(MetersDataList);
          readTelegram.NextAction = ReadSingleDataloggerMeterBySecondaryAddr;
          SendTelegram(readTelegram);
        }
        else
        {
          // While CurrentIndex is above StartIndex, another read is attached and CurrentIndex
          // steps down by one. With StartIndex 5 and CurrentIndex 8, the calls at 8, 7 and 6 each
          // attach a read and leave 7, 6 and 5; the next call finds 5 not above 5 and ends the
          // run.
          if (ActiveMeter.CurrentIndex > ActiveMeter.StartIndex)
          {
            ReadDataloggerP2Telegram readTelegram = new ReadDataloggerP2Telegram(MetersDataList);
            if (LoggingSaveAsCsv)
            {
              readTelegram.ExportResultsAsCsv(LoggingPath);
            }
            readTelegram.NextAction = ReadSingleDataloggerMeterBySecondaryAddr;
            readTelegram.TimeoutAction = ReadSingleDataloggerMeterBySecondaryAddr;
            _activeTelegram.NextTelegram = readTelegram;
            _activeTelegram.TimeoutTelegram = readTelegram;

            if ((ActiveMeter.CurrentIndex <= ActiveMeter.StartIndex && ActiveMeter.StartIndex != 0) || readoutMethod == ReadoutMethod.ReadLastEntry)
            {
              // Meter not reachable or no more data available.
              _meterNumberForLogging++;
            }
            else
            {
              if (ActiveMeter.CurrentIndex != 0)
              {
                ActiveMeter.CurrentIndex--;
                if (ActiveMeter.CurrentIndex <= ActiveMeter.StartIndex)
                {
                  // Alle Daten sind übertragen.
                  _meterNumberForLogging++;
                }
              }
            }
          }
          else
          {
            // -----Durchlauf beendet.
            if (_activeTelegram != null)
            {
              // The run ends here; with logging active, the countdown restarts.
              _activeTelegram.NextTelegram = null;
              _activeTelegram.TimeoutTelegram = null;
            }
            if (IsLoggingActive == true)
            {
              // Neustarten des Dataloggers, wenn wir diesen weiter nutzen wollen.
              StartLoggingReadout();
            }
          }
        }
      }
    }

    public void ReadAllDataloggerMetersBySecondaryAddr()
    {
      DoLoggingReadoutP2();
    }


    /// <summary>
    /// Ausführen der Auslesung einer P2 Datalogger Message, engl.: Perform another Datalogger P2 meter readout.
    /// </summary>
    private void DoLoggingReadoutP2()
    {
      // Resets the indices of every meter, then reads the first meter directly without a select.
      // With SND_NKE enabled, nothing is sent. Success and timeout continue through the P2
      // callbacks; no wrong-answer follow-up is set here.
      _meterNumberForLogging = 0;
      foreach (Meter meter in Meters)
      {
        meter.CurrentIndex = 0;
        meter.EndIndex = 0;
        meter.StartIndex = 0;
      }
      if (Meters.Count > 0)
      {
        Meter nextMeter = Meters.ElementAt(_meterNumberForLogging);
        ActiveMeter = nextMeter;
        SecondaryAddress = nextMeter.SecondaryAddress;
        if (SendSndNke)
        {
          return;
        }
        else
        {
          AddressingMode = MBusAddressingMode.SecondaryAddressing;
          SelectMeterTelegram selTelegram = new SelectMeterTelegram();
          ReadDataloggerP2Telegram readTelegram = new ReadDataloggerP2Telegram(MetersDataList);
          if (IsLoggingActive && LoggingSaveAsCsv)
          {
            readTelegram.ExportResultsAsCsv(LoggingPath);
          }
          readTelegram.NextAction = LoggingReadNextMeterP2;
          readTelegram.TimeoutAction = LoggingReadNextMeterP2Timeout;
          SendTelegram(readTelegram);
        }
      }
      // In single-read modes the first meter counts as done once its read is sent, so the next
      // callback moves on. With two meters and ReadLastEntry, the counter is 1 after the first
      // read, the callback reads meter 1 and sets 2, and the next callback ends the pass.
      if (readoutMethod == ReadoutMethod.ReadLastEntry || (NumberOfReadouts <= 1 && readoutMethod == ReadoutMethod.ReadLastNEntries))
      {
        _meterNumberForLogging++;
      }
    }


    /// <summary>
    /// A meter that times out is skipped, so the rest of the run can go on. A meter whose last read
    /// was sent is already counted.
    /// </summary>
    private void LoggingReadNextMeterP2Timeout()
    {
      if (Meters.ElementAtOrDefault(_meterNumberForLogging) == ActiveMeter)
      {
        _meterNumberForLogging++;
      }
      LoggingReadNextMeterP2();
    }

    /// <summary>
    /// Bearbeiten des nächsten Meters innerhalb eines Logging Vorganges.
    /// </summary>
    private void LoggingReadNextMeterP2()
    {
      // Runs as the read's callback and attaches the next read to it. The meter at
      // _meterNumberForLogging is read again until its index pass is done. The counter moves on
      // only in a single-read mode or when CurrentIndex reaches StartIndex.
      if (StopDataloggerReadout && _activeTelegram != null)
      {
        _activeTelegram.NextTelegram = null;
        _activeTelegram.TimeoutTelegram = null;
        StopDataloggerReadout = false;
      }
      else
      {
        // ----- Und wieder ein weiter Call zur Verarbeitung nästen Logging Iteration
        if (Meters.Count > _meterNumberForLogging)
        {
          Meter nextMeter = Meters.ElementAt(_meterNumberForLogging);
          ActiveMeter = nextMeter;
          SecondaryAddress = nextMeter.SecondaryAddress;
          if (SendSndNke)
          {
            return;
          }
          else
          {
            ReadDataloggerP2Telegram readTelegram = new ReadDataloggerP2Telegram(MetersDataList);
            if (LoggingSaveAsCsv)
            {
              readTelegram.ExportResultsAsCsv(LoggingPath);
            }
            readTelegram.NextAction = LoggingReadNextMeterP2;
            readTelegram.TimeoutAction = LoggingReadNextMeterP2Timeout;
            _activeTelegram.NextTelegram = readTelegram;
            _activeTelegram.TimeoutTelegram = readTelegram;

            if ((nextMeter.CurrentIndex <= nextMeter.StartIndex && nextMeter.StartIndex != 0) || (readoutMethod == ReadoutMethod.ReadLastEntry || (NumberOfReadouts <= 1 && readoutMethod == ReadoutMethod.ReadLastNEntries)))
            {
              // Meter not reachable or no more data available.
              _meterNumberForLogging++;
            }
            else
            {
              if (nextMeter.CurrentIndex != 0)
              {
                nextMeter.CurrentIndex--;
                if (nextMeter.CurrentIndex <= nextMeter.StartIndex)
                {
                  // Alle Daten sind übertragen.
                  _meterNumberForLogging++;
                }
              }
            }
          }
        }
        else
        {
          // The pass is over: the links are cut, and with logging active the countdown restarts.
          if (_activeTelegram != null)
          {
            _activeTelegram.NextTelegram = null;
            _activeTelegram.TimeoutTelegram = null;
          }
          if (IsLoggingActive == true)
          {
            StartLoggingReadout();
          }
        }
      }
    }
    #endregion
    #endregion


    #region PropertyChanged Section

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Copies the delegate first, so an unsubscribe between the null check and the call cannot
    /// leave it null.
    /// </summary>
    protected void OnPropertyChanged(string name)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(name));
      }
    }
    #endregion

    /// <summary>
    /// Load and add all stored user telegrams to the execution list
    /// </summary>
    public void LoadUserTelegrams()
    {
      // Only adds the stored user telegrams to the list; none are sent here.
      foreach (UserTelegram telegram in UserTelegramHandler.Instance.UserTelegrams)
      {
        AddTelegram(telegram);
      }
    }
  }
}
