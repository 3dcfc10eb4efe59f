/*
 * The three S0 states: do nothing, on or off.
 */
using EvraLix.Framework;
using EvraLix.Interfaces;
using EvraLix.M_BUS;
using EvraLix.Telegrams;

namespace EvraLix.Telegrams.LongTelegrams
{
    public enum S0State { S0_DoNothing, S0_On, S0_Off };
}
