/*
 * Collects the header bytes of one record (a DIF, two DIFE, a VIF and two VIFE bytes) plus a list
 * of data bytes, and writes them into a caller's buffer. Each header setter raises a private flag
 * the first time it gets a nonzero byte. Serialize writes only the flagged bytes, always in the
 * order DIF, DIFE1, DIFE2, VIF, VIFE1, VIFE2 and then the data, whatever order the setters were
 * called in.
 */
namespace EvraLix.Containers
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class MBusData
    {
        /// <summary>
        /// Presence flags read by Serialize. A flag turns true on the first nonzero assignment and
        /// nothing in the class turns it back to false, so a field later set to 0 is still written,
        /// as 0x00.
        /// </summary>
        private bool _hasDif;
        private bool _hasDife1;
        private bool _hasDife2;
        private bool _hasVif;
        private bool _hasVife1;
        private bool _hasVife2;

        public MBusData()
        {
            _hasDif = false;
            _hasDife1 = false;
            _hasDife2 = false;
            _hasVif = false;
            _hasVife1 = false;
            _hasVife2 = false;
        }

        private byte _DIF_Field;
        public byte DIF_Field
        {
            get { return _DIF_Field; }
            set
            {
                _DIF_Field = value;
                // A zero byte counts as absent: assigning 0 to a field that was never set leaves
                // it out of Serialize.
                if (_DIF_Field != 0)
                {
                    _hasDif = true;
                }
            }
        }

        private byte _DIFE1_Field;
        public byte DIFE1_Field
        {
            get { return _DIFE1_Field; }
            set
            {
                _DIFE1_Field = value;
                if (_DIFE1_Field != 0)
                {
                    _hasDife1 = true;
                }
            }
        }

        private byte _DIFE2_Field;
        public byte DIFE2_Field
        {
            get { return _DIFE2_Field; }
            set
            {
                _DIFE2_Field = value;
                if (_DIFE2_Field != 0)
                {
                    _hasDife2 = true;
                }
            }
        }

        private byte _VIF_Field;
        public byte VIF_Field
        {
            get { return _VIF_Field; }
            set
            {
                _VIF_Field = value;
                if (_VIF_Field != 0)
                {
                    _hasVif = true;
                }
            }
        }

        private byte _VIFE1_Field;
        public byte VIFE1_Field
        {
            get { return _VIFE1_Field; }
            set
            {
                _VIFE1_Field = value;
                if (_VIFE1_Field != 0)
                {
                    _hasVife1 = true;
                }
            }
        }

        private byte _VIFE2_Field;
        public byte VIFE2_Field
        {
            get { return _VIFE2_Field; }
            set
            {
                _VIFE2_Field = value;
                if (_VIFE2_Field != 0)
                {
                    _hasVife2 = true;
                }
            }
        }
     
        /// <summary>
        /// Null until AddDataByte runs or a caller assigns a list; while it is null, Serialize adds
        /// nothing for the data part.
        /// </summary>
        public List<byte> Data { get; set; }

        public void AddDataByte(byte dataByte)
        {
            if (Data == null)
            {
                Data = new List<byte>();
            }

            Data.Add(dataByte);
        }

        /// <summary>
        /// Appends to buffer, which must not be null, and never clears it. Example: with DIF 0x04
        /// and VIF 0x13 set, no DIFE or VIFE ever set, and Data {0x01, 0x02}, the buffer gets 0x04,
        /// 0x13, 0x01, 0x02.
        /// </summary>
        public void Serialize(List<byte> buffer)
        {
            if (_hasDif)
            {
                buffer.Add(DIF_Field);
            }

            if (_hasDife1)
            {
                buffer.Add(DIFE1_Field);
            }

            if (_hasDife2)
            {
                buffer.Add(DIFE2_Field);
            }

            if (_hasVif)
            {
                buffer.Add(VIF_Field);
            }

            if (_hasVife1)
            {
                buffer.Add(VIFE1_Field);
            }

            if (_hasVife2)
            {
                buffer.Add(VIFE2_Field);
            }

            if (Data != null)
            {
                buffer.AddRange(Data);
            }
        }
    }
}
