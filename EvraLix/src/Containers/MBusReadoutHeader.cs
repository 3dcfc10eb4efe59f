/*
 * Plain holder for the header fields of a readout, all set from outside. The constructor starts
 * both text fields as empty strings rather than null.
 */
namespace EvraLix.Containers
{
    public class MBusReadoutHeader
    {
        public MBusReadoutHeader( )
        {
            SecondaryAddress = string.Empty;
            ManufacturerMark = string.Empty;
        }

        public byte PrimaryAddress { get; set; }

        public string SecondaryAddress { get; set; }

        public string ManufacturerMark { get; set; }

        public byte Version { get; set; }

        public byte Medium { get; set; }

        public byte AccessCounter { get; set; }

        public byte Status { get; set; }

        public SignatureType SignatureType { get; set; }

        public int NumberOfEncrytpedBytes { get; set; }
    }
}
