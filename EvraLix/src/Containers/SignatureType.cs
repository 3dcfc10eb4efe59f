/*
 * Codes the unencrypted, DES and AES signature modes; no member has value 1, so a cast number may
 * be unnamed.
 */
using System.Windows;
using System.Xml.Serialization;
using EvraLix.Framework;
using EvraLix.M_BUS;

namespace EvraLix.Containers
{
    public enum SignatureType
    {
        SignatureUnencrypted = 0,
        SignatureEncryptedDesMode2 = 2,
        SignatureEncryptedDesMode3 = 3,
        SignatureEncryptedAesMode4 = 4,
        SignatureEncryptedAesMode5 = 5,
        SignatureEncryptedOthers = 6
    }
}
